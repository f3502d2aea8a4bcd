// Stand-in for the CAD host's managed API: assembly settings (the host program raises the host's events).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Host")]
