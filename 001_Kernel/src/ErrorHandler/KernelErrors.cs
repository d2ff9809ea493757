/*
 * Internal error codes that code in this assembly passes to KernelException, together with a
 * KernelModules value, to identify a failure.
 */
namespace Kernel.ErrorHandler;

internal enum KernelErrors
{
    None,

    PluginsManagerDoAction,
    PluginsManagerDoFilter,
    PluginsManagerSavePluginsList,

    HttpClientServicesGet,
    HttpClientServicesPost,
    HttpClientServicesVerifyLoginToken,

    ServicesWepAPICallback,
    ServicesFindMenu,
    
    AddWebService,
    AddMenu,

    SpecflowTestsRequestExecute
} // End of KernelErrors
