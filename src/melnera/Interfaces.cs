/*
 * Three small contracts: a data service that can be shut down, a prompt dialog built from a
 * PropmInfo with optional confirm and cancel callbacks, and a counter for scene entities loaded in
 * advance.
 */
using GameFramework;

namespace melnera
{
    //数据服务
    public interface IDataService
    {
        void Shutdown();
    }

    //提示弹窗
    public interface IPromp
    {
        /// <summary>
        /// Both callbacks default to null, so a prompt may have no action on either button.
        /// </summary>
        void InitPromp(PropmInfo promptInfo, GameFrameworkAction sureCallback = null, GameFrameworkAction cancelCallback = null);
        int viewId { get; }
        PropmInfo CreateInfo(string titleName, string content, string cancelBtnName, string sureBtnName);
        /// <summary>
        /// Same shape as CreateInfo, but each argument is a key rather than the text itself.
        /// </summary>
        PropmInfo CreateInfoByKey(string titleNameKey, string contentKey, string cancelBtnNameKey, string sureBtnNameKey);
    }

    //场景实体预加载
    public interface ISceneEntityPreload
    {
        int CountOfEntities();
        /// <summary>
        /// Pairs with CountOfEntities; implementers get one call for each entity that finishes
        /// loading.
        /// </summary>
        void LoadEntitySuccess();
    }
}
