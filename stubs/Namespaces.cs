/*
 * Empty declarations of the namespaces that the game's files import and never use (libraries and
 * plug-ins that can't be had here): only so that the using directives compile.
 */
namespace ff { class Unused { } }
namespace ff.UI { class Unused { } }
namespace ff.FFUtils { class Unused { } }
namespace UGUI.FancyText { class Unused { } }
namespace JsonFx.Json { class Unused { } }
namespace SWS { class Unused { } }
namespace CommonUtils { class Unused { } }
namespace AudioEntitySpace { class Unused { } }
namespace CommonWorkFlow.ResourcePool { class Unused { } }
