// Stand-in for UnityGameFramework.Runtime's EntityComponent, Entity and EntityLogic.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public abstract class EntityLogic : MonoBehaviour
    {
        protected internal virtual void OnInit(object userData)
        {
        }

        protected internal virtual void OnShow(object userData)
        {
        }

        protected internal virtual void OnHide(bool isShutdown, object userData)
        {
        }
    }

    public sealed class Entity : MonoBehaviour
    {
        public EntityLogic Logic
        {
            get { return GetComponent<EntityLogic>(); }
        }
    }

    // Entities live under this component's object; nothing here loads them asynchronously.
    public sealed class EntityComponent : GameFrameworkComponent
    {
        public void HideAllLoadingEntities()
        {
        }

        // Each entity's logic gets OnHide, then its object is destroyed.
        public void HideAllLoadedEntities()
        {
            foreach (Entity entity in GetComponentsInChildren<Entity>(true))
            {
                EntityLogic logic = entity.Logic;
                if (logic != null)
                {
                    logic.OnHide(false, null);
                }

                Destroy(entity.gameObject);
            }
        }
    }
}
