/*
 * Rainfall service that maps each RainfallApiOperation to a handler and classifies which
 * operations change data. The constructor fills the inherited Operations dictionary with seventeen
 * handlers, all built over the one repository passed in. IsMutationOperation names the read
 * operations explicitly and treats every other value as a mutation.
 */
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using System.Collections.Generic;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement.Service
{
    public class RainfallService : ApiService<RainfallApiOperation>, IRainfallService
    {
        /// <summary>
        /// The default arm returns true, so an operation counts as read-only only if it is listed
        /// here. For example, GetTemporalPattern gives false, while RemoveTemporalPatternWithEvents
        /// falls to the default and gives true. A new read operation must be added here or it will
        /// be classed as a mutation.
        /// </summary>
        protected override bool IsMutationOperation(RainfallApiOperation operation) =>
            operation switch
            {
                RainfallApiOperation.GetRainfallSet                  => false,
                RainfallApiOperation.GetAllRainfallSetsOverviews     => false,
                RainfallApiOperation.GetRainfallEvent                => false,
                RainfallApiOperation.GetTemporalPattern                 => false,
                RainfallApiOperation.GetAllTemporalPatterns             => false,
                RainfallApiOperation.GetAllTemporalPatternOverviews     => false,
                _                                                    => true
            };

          
        public RainfallService(IRainfallRepository rainfallRepository)
        {
            // Each enum value maps to exactly one handler, and an operation absent from this
            // dictionary has no handler in this service. The collection initializer calls Add, so
            // a duplicate key would throw when the service is constructed.
            Operations = new Dictionary<RainfallApiOperation, IApiOperation>()
            {
                { RainfallApiOperation.CreateRainfallSets, new CreateRainfallSetsOperation(rainfallRepository) },
                { RainfallApiOperation.UpdateRainfallSets, new UpdateRainfallSetsOperation(rainfallRepository) },
                { RainfallApiOperation.RemoveRainfallSets, new RemoveRainfallSetsOperation(rainfallRepository) },
                { RainfallApiOperation.GetAllRainfallSetsOverviews, new GetAllRainfallSetsOverviewsOperation(rainfallRepository) },
                { RainfallApiOperation.GetRainfallSet, new GetRainfallSetOperation(rainfallRepository) },
                { RainfallApiOperation.CreateRainfallEvents, new CreateRainfallEventsOperation(rainfallRepository) },
                { RainfallApiOperation.UpdateRainfallEvents, new UpdateRainfallEventsOperation(rainfallRepository) },
                { RainfallApiOperation.RemoveRainfallEvents, new RemoveRainfallEventsOperation(rainfallRepository) },
                { RainfallApiOperation.GetRainfallEvent, new GetRainfallEventOperation(rainfallRepository) },
                { RainfallApiOperation.BatchWriteRainfallSets, new BatchWriteRainfallSetsOperation(rainfallRepository) },
                { RainfallApiOperation.CreateTemporalPatterns, new CreateTemporalPatternsOperation(rainfallRepository) },
                { RainfallApiOperation.UpdateTemporalPatterns, new UpdateTemporalPatternsOperation(rainfallRepository) },
                { RainfallApiOperation.RemoveTemporalPatterns, new RemoveTemporalPatternsOperation(rainfallRepository) },
                { RainfallApiOperation.GetTemporalPattern, new GetTemporalPattern(rainfallRepository) },
                { RainfallApiOperation.GetAllTemporalPatterns, new GetAllTemporalPatterns(rainfallRepository) },
                { RainfallApiOperation.GetAllTemporalPatternOverviews, new GetAllTemporalPatternOverviews(rainfallRepository) },
                { RainfallApiOperation.RemoveTemporalPatternWithEvents, new RemoveTemporalPatternWithEvents(rainfallRepository) }
                
            };
        }
    }
}
