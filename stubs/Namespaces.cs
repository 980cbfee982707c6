// Stand-in for namespaces that the game's scripts name in a using and take nothing from (Unity's
// EventSystems, SceneManagement, SocialPlatforms, Serialization and Purchasing, and Prime31): one
// empty class each, since an empty namespace does not reach another assembly.
namespace UnityEngine.EventSystems { class NothingUsed { } }
namespace UnityEngine.SceneManagement { class NothingUsed { } }
namespace UnityEngine.SocialPlatforms { class NothingUsed { } }
namespace UnityEngine.Serialization { class NothingUsed { } }
namespace UnityEngine.Purchasing { class NothingUsed { } }
namespace Prime31 { class NothingUsed { } }
