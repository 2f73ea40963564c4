using Belveza.Imaging.TWAIN;
using System;

namespace Belveza.Imaging.OCR
{
    /// <summary>
    /// Repräsentiert eine Basisklasse zur Durchführung eines OCR-Vorgangs.
    /// </summary>
    public abstract class OCRRecognitionTask : ITaskObject
    {
    #region Globale Deklarationen
    protected string m_caption = "";
    protected string m_description = "";
    protected int m_itemIndex = 0;
    protected string m_itemCaption = "";
    protected OCRResultEntryCollection m_results = new OCRResultEntryCollection();
    protected int m_totalCount = 0;
    #endregion
    #region Properties
    /// <summary>
    /// Ermittelt die Bezeichnung des Vorgangs.
    /// </summary>
    public string Caption
    {
        get { return m_caption; }
    }

        /// <summary>
        /// Ermittelt die Beschreibung des Vorgangs.
        /// </summary>
        public string Description
        {
            get { return m_description; }
        }
        /// <summary>
        /// Ermittelt die Bezeichnung des aktuenll bearbeiteten Eintrags.
        /// </summary>
        public string ItemCaption
        {
            get { return m_itemCaption; }
        }

        /// <summary>
        /// Ermittelt den Index des aktuell bearbeiteten Eintrags.
        /// </summary>
        public int ItemIndex
        {
            get { return m_itemIndex; }
        }

        /// <summary>
        /// Ermittelt die Sammlung der Ergebniseinträge.
        /// </summary>
        public OCRResultEntryCollection Results
        {
            get { return m_results; }
        }

        /// <summary>
        /// Ermittelt die Anzahl der Einträge, die zu bearbeiten sind.
        /// </summary>
        public int TotalCount
        {
            get { return m_totalCount; }
        }
    #endregion
    #region Methoden

    /// <summary>
    /// Ermittelt die zu bearbeitenden Einträge.
    /// </summary>
    public abstract void CollectItems();


    /// <summary>
    /// Verarbeitet den aktuellen Ergebniseintrag.
    /// </summary>
    /// <returns></returns>
    public abstract bool ProcessNextItem();
    #endregion
}
}
