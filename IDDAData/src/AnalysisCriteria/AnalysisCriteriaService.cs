/*
 * Exposes analysis-criteria operations as API handlers. The service maps each
 * AnalysisCriteriaApiOperation value to a handler object in base.Operations, and the handlers get
 * their repositories through their constructors. The upsert handler stores the given rainfall ids
 * and answers Success. The get handler joins the stored selection with rainfall set overviews from
 * the rainfall repository to build one summary per set. IsMutationOperation reports only the
 * upsert as a mutation.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria;

internal class UpsertRainfallSelectionOperation : ApiOperationHandler<IEnumerable<string>>
{
    private IAnalysisCriteriaRepository repository;

    public UpsertRainfallSelectionOperation(IAnalysisCriteriaRepository acRepository)
    {
        repository = acRepository;
    }

    public override ApiResponse HandleRequest(IEnumerable<string> payload)
    {
        // The payload goes to the repository unchanged, and the repository saves it in a
        // transaction; no validation or merging happens here.
        repository.UpsertRainfallSelection(payload);

        return new ApiResponse(IPCCode.Success);
    }
}

internal class GetRainfallSelectionOperation : ApiOperationHandler
{
    private IAnalysisCriteriaRepository analysisCriteriaRepository;

    private IRainfallRepository rainfallRepository;

    public GetRainfallSelectionOperation(IAnalysisCriteriaRepository acRepository, IRainfallRepository rainfallRepo)
    {
        analysisCriteriaRepository = acRepository;
        rainfallRepository = rainfallRepo;
    }

    public override ApiResponse HandleRequest()
    {
        // The HashSet gives fast lookups when each rainfall set is checked below, and any
        // duplicate stored ids collapse into one.
        HashSet<string> selectedRainfallIds = analysisCriteriaRepository.GetRainfallSelection().ToHashSet();
        // Sets with no events at all are dropped by the where clause. For the remaining sets, the
        // events flagged useInAnalysis decide the result. A set counts as selected only if it has
        // at least one such event and its id is in the stored selection, so a stored id with no
        // usable events reads as unselected. Example: a set with 3 events, 2 of them in use with
        // runtimes 60 and 120, gives selectedEventsCount 2, totalEventsCount 3 and maxRuntime 120.
        IEnumerable<AnalysisRainfallsSelection> analysisRainfalls = from rainfallSet in rainfallRepository.GetRainfallSetsOverviews()
                                                                    select new
                                                                    {
                                                                        Overview = rainfallSet,
                                                                        TotalEventsCount = rainfallSet.eventsOverviews.Count(),
                                                                        EventsInUse = rainfallSet.eventsOverviews.Where(e => e.useInAnalysis).ToArray()
                                                                    } into result
                                                                    where result.TotalEventsCount > 0
                                                                    select new AnalysisRainfallsSelection
                                                                    {
                                                                        rainfallLabel = result.Overview.rainfallLabel,
                                                                        rainfallId = result.Overview.rainfallId,
                                                                        rainfallType = result.Overview.rainfallType,
                                                                        isSelected = result.EventsInUse.Length != 0 && selectedRainfallIds.Contains(result.Overview.rainfallId),
                                                                        maxRuntime = ((result.EventsInUse.Length != 0) ? result.EventsInUse.Max(x => x.runtime) : 0.0),
                                                                        selectedEventsCount = result.EventsInUse.Length,
                                                                        totalEventsCount = result.TotalEventsCount
                                                                    };
        // ToArray enumerates the deferred query once, so the projection runs here and the response
        // holds a materialized array.
        return new ApiResponse(IPCCode.Success, new AnalysisCriteriaOutput
        {
            rainfallSelection = analysisRainfalls.ToArray()
        });
    }
}

public class AnalysisCriteriaService : ApiService<AnalysisCriteriaApiOperation>, IAnalysisCriteriaService
{
    protected override bool IsMutationOperation(AnalysisCriteriaApiOperation operation)
    {
        // Every other value, including GetRainfallSelection, is treated as read-only.
        return operation == AnalysisCriteriaApiOperation.UpsertRainfallSelection;
    }

    /// <summary> Service for Analysis criteria management</summary>
    public AnalysisCriteriaService(IAnalysisCriteriaRepository acRepository, IRainfallRepository rainfallRepo)
    {
        // This dictionary is the service's operation table, and an operation without an entry here
        // has no handler. Both handlers share the same analysis-criteria repository instance.
        base.Operations = new Dictionary<AnalysisCriteriaApiOperation, IApiOperation>
        {
            {
                AnalysisCriteriaApiOperation.UpsertRainfallSelection,
                new UpsertRainfallSelectionOperation(acRepository)
            },
            {
                AnalysisCriteriaApiOperation.GetRainfallSelection,
                new GetRainfallSelectionOperation(acRepository, rainfallRepo)
            },
        };
    }
}
