namespace VoyageEvent { }
namespace Constant { }
namespace OnePieceFramework.Event { }
namespace ObjectPool { }
namespace Apps.Commons { }
namespace Safari.Web { }
