// The namespaces minigunThirdPerson and revolverThirdPerson import; nothing of theirs is used yet.
namespace Ixnenor.MazeMilitia.Common { }
namespace Ixnenor.MazeMilitia.Network { }

// The logger PlayerItemsEffectManager imports; nothing of it is used.
namespace com.primetoxinz.logger { }
