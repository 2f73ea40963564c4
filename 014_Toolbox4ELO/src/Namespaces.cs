// Namespaces the FormMain files import that supply nothing to them.
namespace DevExpress.Data { }
namespace DevExpress.Data.Filtering { }
namespace DevExpress.Utils.Drawing { }
namespace DevExpress.XtraEditors.DXErrorProvider { }
namespace DevExpress.XtraGrid.Views.Grid.ViewInfo { }
namespace DevExpress.XtraGrid.Views.Layout { }
namespace EloCmd { }
namespace Toolbox4ELO.Code { }
namespace Toolbox4ELO.Class { }
