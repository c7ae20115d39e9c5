using System.Threading.Tasks;
using DataLibrary.Pelroro;
using MongoDB.Entities;

namespace PelroRo.Migration
{
    /// <summary>
    /// The leading number in each class name sets the order in which MongoDB.Entities runs these
    /// migrations.
    /// </summary>
    public class _001_i_will_be_run_first : IMigration
    {
        public Task UpgradeAsync()
        {
            // Matching every card and applying a $set pipeline stage writes NewClosedDate as null
            // on all Card documents, replacing any value already stored.
            return DB.Update<Card>()
                .Match(_ => true)
                .WithPipelineStage("{$set:{NewClosedDate: null}}")
                .ExecutePipelineAsync();
        }
    }
    public class _002_i_will_be_run_second : IMigration
    {
        public Task UpgradeAsync()
        {
            // Uses the same pattern to set FirstRoundDate to null on every card.
            return DB.Update<Card>()
                .Match(_ => true)
                .WithPipelineStage("{$set:{FirstRoundDate: null}}")
                .ExecutePipelineAsync();
        }
    }
    public class _003_upgradeCard : IMigration
    {
        public Task UpgradeAsync()
        {
            return DB.Update<Card>()
                .Match(_ => true)
                .WithPipelineStage("{$set:{NewClosedDate: null}}")
                .ExecutePipelineAsync();
        }
    }
}
