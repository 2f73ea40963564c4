using System.Runtime.InteropServices;

namespace Belveza.Runtime.Wrappers.ELO
{
	//
	// https://www.elo-integration-doku.de/integration/webhilfe_de/img_gswhilfe/ui_gswhilfe/_hilfeintro.htm
	//
	[ComVisible(true)]
	public enum NoteType
	{ 
		/// <summary>
		/// 0    kein Notiztyp
		/// </summary>
		None = 0,

		/// <summary>
		/// 1    Normale Haftnotiz
		/// </summary>
		Normal = 1,

		/// <summary>
		/// 2    Persoenliche Notiz
		/// </summary>
		Personal = 2,

		/// <summary>
		/// 3    Notizstempel
		/// </summary>
		Stamp = 3,

		/// <summary>
		/// 4    Annotation: normale Haftnotiz
		/// </summary>
		AnnotationNormal = 4,

		/// <summary>
		/// 5    Annotation: Persoenliche Notiz
		/// </summary>
		AnnotationPersonal = 5,

		/// <summary>
		/// 6    Annotation: Notizstempel
		/// </summary>
		AnnotationStamp = 6,

		/// <summary>
		/// 10    Annotation: WANG-Marker
		/// </summary>
		AnnotationWangMarker = 10,

		/// <summary>
		/// 11    Annotation: WANG-Notiz
		/// </summary>
		AnnotationWangNote = 11
	}
}
