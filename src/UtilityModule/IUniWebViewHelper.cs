/*
 * Contract for a web-view helper: InitWebView takes an untyped display area and an optional int
 * callback, alongside SetGoWrapper and Dispose.
 */
using GameFramework;
using UnityEngine;

/// <summary>
/// 用于浏览器调用
/// </summary>
namespace UtilityModule
{
    public interface IUniWebViewHelper
    {
        void InitWebView(object display, UtilityModuleAction<int> UtilityModuleAction = null);

        void SetGoWrapper();

        void Dispose();
    }

}
