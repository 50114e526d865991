using UnityGameFramework.Runtime;

namespace SupperHero
{
    /// <summary>
    /// Base of the game's entities: keeps the data it is shown with.
    /// </summary>
    public abstract class Entity : EntityLogic
    {
        private EntityData entityData;

        /// <summary>
        /// The id of its data, which it is shown under.
        /// </summary>
        public int Id
        {
            get { return entityData.Id; }
        }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            entityData = (EntityData)userData;
        }

        /// <summary>
        /// Hides the entity through GameEntry.Entity, unless it is hidden already.
        /// </summary>
        protected void HideEntitySafe()
        {
            if (GameEntry.Entity.HasEntity(Id))
            {
                GameEntry.Entity.HideEntity(Id);
            }
        }
    }
}
