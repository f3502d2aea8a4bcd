using System.Collections.Generic;

using Autodesk.AutoCAD.Runtime;

using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.Utils;
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Resources;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Civil.IDDA
{
    public class WebInterop
    {
        [System.Runtime.InteropServices.DllImport("AcJsCoreStub.crx",
                  CharSet = System.Runtime.InteropServices.CharSet.Auto,
                  CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int acjsInvokeAsync(string name, string jsonArgs);

        private static readonly Dictionary<string, JsCallbackHandler> m_handlers = new Dictionary<string, JsCallbackHandler>();
        private static readonly Dictionary<string, JsEventHandler> m_eventHandlers = new Dictionary<string, JsEventHandler>();

        /// <summary>
        /// Register methods for receiving channel messages issued by JavaScript
        /// </summary>
        /// <param name="channel">The channel</param>
        /// <param name="handler">The method to be registered</param>
        public static void RegisterCallback(string channel, JsCallbackHandler handler)
        {
            // Dictionary.Add throws if the channel already has a callback; only one callback per
            // channel.
            m_handlers.Add(channel, handler);
        }

        /// <summary>
        /// Unregister methods for receiving channel messages issued by JavaScript
        /// </summary>
        /// <param name="channel">The channel</param>
        /// <param name="handler">The method to be unregistered</param>
        public static void UnregisterCallback(string channel, JsCallbackHandler handler)
        {
            if (m_handlers.TryGetValue(channel, out JsCallbackHandler handlers))
            {
                // Removes only if the given handler is the registered one, so a stale unregister
                // cannot drop a newer callback.
                if (handlers == handler)
                {
                    m_handlers.Remove(channel);
                }
            }
        }

        public delegate object JsCallbackHandler(string viewName, JToken message);

        /// <summary>
        /// Register event handlers for handling channel messages
        /// </summary>
        /// <param name="channel">The channel</param>
        /// <param name="handler">The event handlers to be registered</param>
        public static void RegisterEvent(string channel, JsEventHandler handler)
        {
            JsEventHandler handlers = handler;
            if (m_eventHandlers.TryGetValue(channel, out JsEventHandler oldHandlers))
            {
                // New handler is combined before the older ones, so later registrations run first.
                handlers += oldHandlers;
            }
            m_eventHandlers[channel] = handlers;
        }

        /// <summary>
        /// Unregister event handlers for handling channel messages
        /// </summary>
        /// <param name="channel">The channel</param>
        /// <param name="handler">The event handlers to be unregistered</param>
        public static void UnregisterEvent(string channel, JsEventHandler handler)
        {
            if (m_eventHandlers.TryGetValue(channel, out JsEventHandler handlers))
            {
                // Removes the last occurrence of the handler; the channel entry is deleted once no
                // handlers remain.
                JsEventHandler newHandlers = (JsEventHandler)JsEventHandler.Remove(handlers, handler);
                if (newHandlers != null)
                {
                    m_eventHandlers[channel] = newHandlers;
                }
                else
                {
                    m_eventHandlers.Remove(channel);
                }
            }
        }

        public delegate void JsEventHandler(string viewName, JToken message);

        /// <summary>
        /// Receive channel messages sent by the JavaScript
        /// </summary>
        /// <param name="payload">The messages sent by JavaScript</param>
        /// <returns>
        /// The return value is used as the response to processes that blocked waiting for this message.
        /// A null return value means the method did not return any response.
        /// </returns>
        [JavaScriptCallback("IDDA_JsCallback")]
        public static string JsCallback(string payload)
        {
            // JObject.Parse throws on malformed JSON or a non-object payload rather than returning
            // null.
            JObject obj = JObject.Parse(payload);
            if (obj == null || !obj.ContainsKey("channel") || !obj.ContainsKey("viewName") || !obj.ContainsKey("message"))
            {
                return "{\"retCode\":1}"; // FAILED
            }

            string channel = obj["channel"].ToString();
            string viewName = obj["viewName"].ToString();
            JToken message = obj["message"];

            // A callback that returns null falls through to event handlers; if none exist, the
            // result is retCode 1.
            if (m_handlers.TryGetValue(channel, out JsCallbackHandler handlers))
            {
                object retMsg = handlers?.Invoke(viewName, message);
                if (retMsg != null)
                {
                    return ObjectToJson(new Dictionary<string, object> { { "retCode", 0 }, { "retValue", retMsg } });
                }
            }
            if (m_eventHandlers.TryGetValue(channel, out JsEventHandler eventHandlers))
            {
                eventHandlers?.Invoke(viewName, message);
                // Return nothing
                return "{\"retCode\":0}";
            }
            return "{\"retCode\":1}";
        }

        public static bool EmitJavaScriptEvent(string channel, object message)
        {
            Dictionary<string, object> evtData = new Dictionary<string, object>
            {
                { "channel", channel },
                { "message", message }
            };
            // acjsInvokeAsync only queues the call; a 0 return means accepted, not that JavaScript
            // handled it.
            int retCode = acjsInvokeAsync("IDDA.emitEvent", ObjectToJson(evtData));
            return retCode == 0;
        }

        public static string ObjectToJson(object obj)
        {
            var settings = new JsonSerializerSettings
            {
                FloatFormatHandling = FloatFormatHandling.DefaultValue
            };
            return JsonConvert.SerializeObject(obj, settings);
        }
    }
}
