/*
 * A plain record without change notification describing one entity by id, name, sequence and
 * group, with flags for processed, service failed and sync succeeded.
 */
namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// the model used for  braremex entity
    /// </summary>
    public class BrareMexEntity
    {
        public int EntityId { set; get; }
        public string EntityName { set; get; }

        public int Sequence { set; get; }

        public int Group { set; get; }

        public bool Processed { set; get; }

        public bool ServiceFailed { set; get; }

        public bool SyncSuccessed { set; get; }
    }
}
