/*
 * Builds FairyGUI view controllers from rows of the DRUIView data table and manages the packages
 * behind them. CreateViewController creates the view object from the row's package and view name,
 * instantiates the controller class named after the view and hands it the row's settings.
 * LoadFairyGUIPackage loads package files through the resource component and tracks non-.bytes
 * assets per package in m_PackageAssetDict, which UnloadPackageAssets later releases.
 */
using FairyGUI;
using GameFramework.FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;
using IViewController = GameFramework.FairyGUI.IViewController;

namespace melnera
{
    public class DefaultViewControllerHelper : UnityGameFramework.Runtime.ViewControllerHelperBase
    {
        /// <summary>
        /// Assets loaded for each package, keyed by the package name before the first underscore;
        /// filled by LoadFairyGUIPackage and emptied by UnloadPackageAssets.
        /// </summary>
        private Dictionary<string,List<object>> m_PackageAssetDict=new Dictionary<string, List<object>>();

        private void Awake()
        {
            Stage.inst.gameObject.SetActive(true);
            Stage.inst.gameObject.transform.SetParent(transform);
        }

        public override IViewController CreateViewController(int viewId,object userData)
        {
            var dr = GameEntry.DataTable.GetDataTable<DRUIView>().GetDataRow(viewId);

            var packageName = dr.PackageName;
            // The Awake view takes its object from AwakePackage when that package is already
            // loaded, instead of the table's package.
            if (viewId==UIView.Awake&&UIPackage.GetByName("AwakePackage")!=null)
            {
                packageName = "AwakePackage";
            }
            if (dr.AutoRemovePackage)
            {
                // Views marked AutoRemovePackage have their assets released on destroy, so the
                // package's assets are reloaded before a new object is created from it.
                UIPackage.GetByName(packageName).ReloadAssets();
            }
            var view = UIPackage.CreateObject(packageName, dr.ViewName).asCom;
            var viewController = InstantiateViewController(dr.ViewName, dr.IsWindow);
            // The controller is given the table's PackageName, which is the name its destroy step
            // unloads by.
            viewController.Construction(view, viewId, dr.ViewName, dr.GroupName, dr.PackageName, dr.IsLocked,dr.AutoRemovePackage,dr.MusicId);
            return viewController;
        }

        public override void ActivateViewController(IViewController viewController)
        {
            (viewController as ViewControllerBase).show();
        }

        /// <summary>
        /// Deactivation goes through OnHide, which closes without animation and disposes the view.
        /// </summary>
        public override void DeactivateViewController(IViewController viewController)
        {
            (viewController as ViewControllerBase).OnHide();
        }

        public override string GetGroupName(int viewId)
        {
            return GameEntry.DataTable.GetDataTable<DRUIView>().GetDataRow(viewId).GroupName;
        }

        public override string GetViewName(int viewId)
        {
            return GameEntry.DataTable.GetDataTable<DRUIView>().GetDataRow(viewId).ViewName;
        }

        public override void AddPackage(string packageName)
        {
            if (UIPackage.GetByName(packageName) != null)
            {
                return;
            }

            UIPackage.AddPackage(packageName, LoadFairyGUIPackage);
        }

        public override void RemovePackage(string packageName)
        {
            if (UIPackage.GetByName(packageName) == null)
            {
                return;
            }

            UIPackage.RemovePackage(packageName);
        }

        public override void UnloadPackageAssets(string packageName)
        {
            // Packages without a tracked entry are left untouched; an entry exists only after a
            // non-.bytes asset was loaded for it.
            if (m_PackageAssetDict.ContainsKey(packageName))
            {
                foreach (var asset in m_PackageAssetDict[packageName])
                {
                    GameEntry.Resource.UnloadAsset(asset);
                }
                m_PackageAssetDict[packageName].Clear();
                UIPackage.GetByName(packageName).UnloadAssets();
            }
        }

        private ViewControllerBase InstantiateViewController(string viewName, bool isWindow)
        {
            string viewFileKeyword = isWindow ? "WindowController" : "ViewController";

            // The controller type is found by name: view "Login" with IsWindow resolves to
            // melnera.LoginWindowController, otherwise melnera.LoginViewController.
            return (ViewControllerBase)Activator.CreateInstance(Type.GetType($"melnera.{viewName}{viewFileKeyword}"));
        }

        private object LoadFairyGUIPackage(string name, string extension, Type type, out DestroyMethod destroyMethod)
        {
            // DestroyMethod.None leaves releasing the asset to the resource component rather than
            // to FairyGUI.
            destroyMethod = DestroyMethod.None;
            string assetName = AssetUtility.GetUIPackageAsset(name, extension);
            var asset=GameEntry.Resource.LoadAssetSync(assetName);
            // The key is the part before the first underscore: "CommonPackage_atlas0" gives
            // "CommonPackage", the name UnloadPackageAssets is called with.
            string packageName = name.Split('_')[0];
            if (asset!=null)
            {
                if (extension!=".bytes")
                {
                    if (m_PackageAssetDict.TryGetValue(packageName, out var assetList))
                    {
                        assetList.Add(asset);
                    }
                    else
                    {
                        m_PackageAssetDict.Add(packageName,new List<object>());
                        m_PackageAssetDict[packageName].Add(asset);
                    }
                }
                else
                {
                    // The .bytes description asset is released right after loading rather than
                    // tracked, and the loaded object is still returned to FairyGUI.
                    GameEntry.Resource.UnloadAsset(asset);
                }
            }
           
            return asset;
        }
    }
}
