/*
 * Implements a minimal OLE client site that does no work: save, show-window and layout requests
 * succeed, monikers return not-implemented, and container and show requests return no-interface.
 */
using System;


namespace Belveza.Runtime.COMInterop
{
  public class CControlClientSite : IOleClientSite
  {
    public int SaveObject()
    {
        return ComAPI.S_OK;
    }

    public int GetMoniker(int dwAssign, int dwWhichMoniker, ref System.IntPtr ppmk)
    {
			
      return ComAPI.E_NOTIMPL;
    }

    public int GetContainer(ref System.IntPtr ppContainer)
    {
      return ComAPI.E_NOINTERFACE;
    }

    public int ShowObject()
    {
      return ComAPI.E_NOINTERFACE;
    }

    public int OnShowWindow(int fShow)
    {
        return ComAPI.S_OK;
    }

    public int  RequestNewObjectLayout()
    {
      return ComAPI.S_OK;
    }

	}
}
