using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace Belveza.Imaging.Controls
{
	public class ImageControl : System.Windows.Forms.UserControl
	{
		public event EventHandler FrameIndexChanged;

		private System.ComponentModel.Container components = null;

		bool			m_autodrop			= false;
		ImageDocument	m_image				= null;
		string			m_filename			= null;
		float			m_factor			= 0.5F;
		float			m_factorreal		= 0;
		Point			m_lastposition		= Point.Empty;
		bool			m_lockwheel			= false;
		int				m_rotation			= 0;
		int				m_zoommode			= (int)ImagingZoomMode.ImgZoomNone;

		public ImageControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			Init();
						
			// enable double buffer
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				Unload();
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Public Properties
		/// <summary>
		/// AllowDrop bzw. drag and drop wird im Control aktiviert
		/// </summary>
		public bool AutoDrop {
			get {
				return m_autodrop;
			}
			set {
				m_autodrop		= value;
				this.AllowDrop	= m_autodrop;
			}
		}
		/// <summary>
		/// Faktor bezeichnet den Vergrößerungs-Faktor bzw. den Ausgangsfaktor für
		/// das Control.
		/// </summary>
		public float Factor {
			get {
				return m_factor;
			}
			set {
				m_factor	= value;
				this.m_zoommode	= (int)ImagingZoomMode.ImgZoomNone;
				RefreshParameters(true);
			}
		}
		/// <summary>
		/// Mit Hilfe von FileName kann ein Bild geladen, bzw. ausgelesen werden.
		/// </summary>
		public string FileName {
			get {
				return m_filename;
			}
			set {
				if(LoadImage(value)) {
					m_filename	= value;
				}
			}
		}
		/// <summary>
		/// Rückgabe der Framezahl der Datei
		/// </summary>
		public int FrameCount {
			get {
				return (m_image != null) ? m_image.FrameCount : 0;
			}
		}
		/// <summary>
		/// FrameIndex ist die Seitenzahl der TIFF-Datei, bzw. ohne Datei Null
		/// </summary>
		public int FrameIndex {
			get {
				return (m_image != null) ? m_image.FrameIndex : 0;
			}
			set {
				if(m_image != null) {
					if(value < this.FrameCount && value >= 0) {
						m_image.FrameIndex	= value;
						RefreshParameters(true);

						if(this.FrameIndexChanged != null)
							this.FrameIndexChanged(this, new EventArgs());
					}
				}
			}
		}
		#endregion

		#region Init Methods
		void Init() 
		{
			// Scrollbars im Control aktivieren
			this.AutoScroll		= true;
		}
		#endregion

		#region OnEvents
		/// <summary>
		/// OnDragEnter behandelt den Eintritt der Maus beim Control mit der ALT-Taste, also die Eingabedaten
		/// </summary>
		/// <param name="drgevent"></param>
		protected override void OnDragEnter(DragEventArgs drgevent) 
		{
			string[]	fileNames		= null;

			drgevent.Effect				= DragDropEffects.None;

			if(m_autodrop)
			{
				fileNames				= (string[])drgevent.Data.GetData("FileNameW");

				if(fileNames != null && fileNames.Length > 0)
				{
					switch(Path.GetExtension(fileNames[0]).ToLower()) {
						case ".tif" :
						case ".tiff":
						case ".bmp" :
						case ".jpg" :
						case ".png" :
						case ".gif" :
							drgevent.Effect		= DragDropEffects.Move;
							break;
					}
				}
			}
			base.OnDragEnter(drgevent);
		}
		/// <summary>
		/// OnDragDrop behandelt die Eingabe eines TIFFs, Bitmaps oder ähnliches in Control. Es wird den Dateinamen speichern
		/// und das Image einlesen.
		/// </summary>
		/// <param name="drgevent"></param>
		protected override void OnDragDrop(DragEventArgs drgevent) 
		{
			string[]	fileNames	= null;

			if(m_autodrop) 
			{
				fileNames	= (string[])drgevent.Data.GetData("FileNameW");

				if(fileNames != null && fileNames.Length > 0)
				{
					this.FileName		= fileNames[0];
				}
			}
			base.OnDragDrop(drgevent);
		}
		/// <summary>
		/// OnMouseEnter verbindet letztendlich das Control mit dem Maus-Featured Control.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(EventArgs e) 
		{
			base.OnMouseEnter(e);

			this.Select();
			this.Focus();
		}
		/// <summary>
		/// OnMouseWheel behandelt, wie der Name schon sagt, die Aktionen mit dem MouseWheel. Dem nach kann
		/// man entweder nur vor oder zurückblättern oder den Anzeigebereich verschieben.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			int prevFrameIndex	= this.FrameIndex;

			// no scroll available ?
			if(m_lastposition.Equals(this.AutoScrollPosition)) {
				// blättert the pages
				if(e.Delta > 0 && m_lastposition.Y == 0) {
					this.FrameIndex--;
					// have we turned the page => reset scroll capabilities
					if(prevFrameIndex != this.FrameIndex) {
						AutoScrollPosition = new Point(0, AutoScrollMinSize.Height);
						m_lockwheel		= true;
					}
				} else if(e.Delta < 0) {
					this.FrameIndex++;

					if(prevFrameIndex != this.FrameIndex) {
						AutoScrollPosition = new Point(0, 0);
						m_lockwheel		= true;
					}
				}
			}
			m_lastposition	= AutoScrollPosition;
		}
		/// <summary>
		/// Analog zu OnPaintBackground ja auch OnPaint
		/// </summary>
		/// <param name="pevent"></param>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g	= e.Graphics;
			Rectangle r	= ClientRectangle;

			g.FillRectangle(SystemBrushes.AppWorkspace, this.ClientRectangle);
			if(m_image != null) 
			{
				g.DrawImageUnscaled(m_image.BitmapManager.WorkingBitmap, this.ImageRectangle);
				g.DrawRectangle(Pens.Black, this.ImageRectangle.X - 1, this.ImageRectangle.Y - 1, this.ImageRectangle.Width + 1, this.ImageRectangle.Height + 1);
			}
			m_lockwheel		= false;
		}
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			if(this.ZoomMode == (int)ImagingZoomMode.ImgZoomFit || this.ZoomMode == (int)ImagingZoomMode.ImgZoomFitWidth)
				RefreshParameters(true);
		}
		#endregion

		#region Code generated by the Windows.Forms Designer
		private void InitializeComponent()
		{
			// 
			// ImageControl
			// 
			this.Name = "ImageControl";
			this.Size = new System.Drawing.Size(728, 584);
		}
		#endregion

		#region Helping Methods
		private bool LoadImage(string filename) 
		{
			bool			retValue	= false;
			ImageDocument	image		= null;

			if(System.IO.File.Exists(filename)) 
			{
				image			= new ImageDocument(filename);
				retValue		= image.Load();
				if(retValue) 
				{
					if(m_image != null) 
					{
						m_image.Unload();
						m_image		= null;
					}
					m_image			= image;

					RefreshParameters(true);
				} else {
					image.Dispose();
				}
			}

			return retValue;
		}
		private Rectangle ImageRectangle 
		{
			get {
				Rectangle		retValue;

				if(m_image != null) 
				{
					Rectangle	clientRectangle		= ClientRectangle;
					float		factor				= Factor == 0 ? 1 : Factor;
					int			realWidth			= m_image.Width;
					int			realHeight			= m_image.Height;
					int			xPos				= (clientRectangle.Width < realWidth) ? this.AutoScrollPosition.X : (clientRectangle.Width - realWidth) / 2;
					int			yPos				= (clientRectangle.Height < realHeight) ? this.AutoScrollPosition.Y : (clientRectangle.Height - realHeight) / 2;

					retValue	= new Rectangle(xPos, yPos, realWidth, realHeight);
				} else {
					retValue	= Rectangle.Empty;
				}

				return retValue;
			}
		}
		public void PrintDocumentDialog() 
		{
		}
		/// <summary>
		/// PrintDocument startet den eigentlichen Druckauftrag (OCX).
		/// </summary>
		/// <param name="minpage">Seite von</param>
		/// <param name="maxpage">Seite bis</param>
		/// <param name="sizemode">Druckgröße</param>
		public bool PrintDocument(int minpage, int maxpage, int sizemode) 
		{
			return ImageTools.PrintImage(m_image, "", minpage, maxpage, sizemode);
		}
		/// <summary>
		/// RefreshParameters ist eine Art Parameter-Überarbeiter, die mit einem Flag arbeitet
		/// </summary>
		/// <param name="refreshbmp">Bitmap ist das Flag, das bestimmt, ob aus einem Bild gezoomt werden muss.</param>
		private void RefreshParameters(bool refreshbmp) 
		{
			if(m_image != null) 
			{
				m_image.RotationMode		= ImagingRotationMode.RotateVirtual;

				if(refreshbmp) 
				{
					Rectangle rect		= ClientRectangle;
					int	 width			= m_image.BitmapManager.FrameBitmap.Width;
					int	 height			= m_image.BitmapManager.FrameBitmap.Height;

					if(this.m_zoommode == (int)ImagingZoomMode.ImgZoomFit)
						m_factor		= (float)rect.Height / (float)height;
					else if(this.m_zoommode == (int)ImagingZoomMode.ImgZoomFitWidth)
						m_factor		= (float)rect.Width / (float)width;

					m_image.ScaleImage(m_factor);
				}
				this.AutoScrollMinSize	= new Size(ImageRectangle.Width, ImageRectangle.Height);

				Invalidate();
			}
		}
		/// <summary>
		/// Rotation setzt bzw. zeigt, in welche Richtung die Datei gekippt, bzw. gedreht wird.
		/// </summary>
		public int Rotation {
			get {
				return m_rotation;
			}
			set {
				m_rotation	= value;
			}
		}

		/// <summary>
		/// RotateLeft wendet die Linke Rotation an.
		/// </summary>
		public void RotateLeft() {

			if(m_rotation == 270)
				Rotation	= 0;
			else
				Rotation	+= 90;

			if(m_image != null) {
				m_image.RotateLeft();
				RefreshParameters(true);
			}
		}
		/// <summary>
		/// RotateRight wendet die Rechte Rotation an
		/// </summary>
		public void RotateRight() {
			if(m_rotation == 0)
				Rotation	= 270;
			else
				Rotation	-= 90;

			if(m_image != null)
			{
				m_image.RotateRight();
				RefreshParameters(true);
			}
		}
		/// <summary>
		/// SetNextZoomMode ändert den Faktor im direction um 1.5 bzw. halbiert die Größe.
		/// </summary>
		/// <param name="direction"></param>
		void SetNextZoomMode(int direction) 
		{
			float factor		= Factor == 0 ? 1 : Factor;

			if(direction == 1)
				factor			*= (float)1.5;
			else if(direction == -1)
				factor			/= (float)1.5;

			if(factor >= 0.05 && factor <= 3.00)
				Factor			= factor;
		}
		/// <summary>
		/// Unload entlässt die geladene Datei wieder.
		/// </summary>
		public void Unload() 
		{
			if(m_image != null)
				m_image.Dispose();
			m_image					= null;

			this.AutoScrollMinSize	= new Size(0,0);

			Invalidate();

			if(this.FrameIndexChanged != null)
				this.FrameIndexChanged(this, new EventArgs());
		}
		/// <summary>
		/// Version gibt die aktuelle Programm-Versionsnummer weiter
		/// </summary>
		public string Version {
			get {
				return "1.0";
			}
		}
		/// <summary>
		/// ZoomIn vergrößert den Vorschau-Bereich des Bildes
		/// </summary>
		public void ZoomIn() 
		{
			SetNextZoomMode(1);
		}
		/// <summary>
		/// ZoomOut verkleinert den Vorschau-Bereich des Bildes
		/// </summary>
		public void ZoomOut() 
		{
			SetNextZoomMode(-1);
		}
		/// <summary>
		/// ZoomMode bezeichnet bzw. setzt die Vorschau-Form des Bildes
		/// </summary>
		public int ZoomMode
		{
			get 
			{
				return m_zoommode;
			} 
			set 
			{
				m_zoommode	= value;
				
				RefreshParameters(true);
			}
		}

		#endregion
	}
}
