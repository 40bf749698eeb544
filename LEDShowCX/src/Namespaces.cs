// Namespaces that the program's files import and that hold no types.
namespace LEDShowCX.Helper { }
namespace LEDShowCX.EntMan { }
namespace PelvoMex.LedSer { }
namespace PelvoMex.ElemProgram { }
namespace PelvoMex.Control.Display { }
namespace PelvoMex.Control.EditPanel { }
namespace PelvoMex.Control.EditText { }
namespace PelvoMex.Control.EditRuler { }
namespace EditTextControl { }
