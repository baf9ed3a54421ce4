/*
 * Callback delegate family with zero to three contravariant parameters and no return value, used
 * throughout the utility contracts.
 */
namespace UtilityModule
{
    //工具模块回调
    public delegate void UtilityModuleAction();

    public delegate void UtilityModuleAction<in T>(T obj);

    public delegate void UtilityModuleAction<in T1, in T2>(T1 arg1, T2 arg2);

    public delegate void UtilityModuleAction<in T1, in T2, in T3>(T1 arg1, T2 arg2, T3 arg3);
}
