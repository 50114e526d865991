namespace SupperHero
{
    /// <summary>
    /// Shown where its data says; its flight and hits are its own logic, which is not part of
    /// the player.
    /// </summary>
    public class Bullet : Entity
    {
        /// <summary>
        /// The data it was shown with: camp, owner, position and rotation.
        /// </summary>
        public BulletData Data { get; private set; }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
            Data = (BulletData)userData;
            CachedTransform.position = Data.Position;
            CachedTransform.rotation = Data.Rotation;
        }
    }
}
