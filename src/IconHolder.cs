/*
 * Lets a caller assign a .NET Bitmap or Icon to a frame icon object by turning it into a native
 * GDI handle and passing that handle on. Subclasses choose the receiving icon by overriding
 * GetIcon; the base version returns the icon given to the constructor, which may be null.
 */
using System;
using System.Drawing;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

namespace torneTec.XDeskFrame.Component
{
    class IconHolder : IIconHolder
	{
        protected IXFIcon m_icon;
		#region Implementation of IIconHolder

		public virtual Bitmap Bitmap 
		{
			set
			{
                unsafe
                {
                    HBITMAP__* hbitmap = null;
                    // An exception here, such as from a null value or a null icon, is logged
                    // rather than passed to the caller.
                    try
                    {
                        // GetHbitmap creates a new GDI bitmap owned by this setter, so the finally
                        // block deletes it after SetHbitmap returns or fails.
                        hbitmap = (HBITMAP__*)value.GetHbitmap().ToPointer();
                        IXFIcon icon = GetIcon();
                        icon.SetHbitmap((int)hbitmap);
                    }
                    catch (Exception exception)
                    {
                        Log.Exception(exception, null, @"d:\_build\_work\197\s\Sources\BaseLibraries\XDeskBaseLibraries\ComponentKernelNET\Sources\IconHolder.h", 28);
                    }
                    finally
                    {
                        if (null != hbitmap)
                        {
                            Module1.DeleteObject(hbitmap);
                        }
                    }
                }
			}
		}

		public virtual Icon Icon
		{
			set
			{
                try
                {
                    unsafe
                    {
                        // Unlike the bitmap path, this handle belongs to the Icon object and is
                        // not released here.
                        HICON__* iconHandle = (HICON__*)value.Handle.ToPointer();
                        IXFIcon icon = GetIcon();
                        icon.SetHicon((int)iconHandle);
                    }
				}
				catch(Exception exception)
				{
					Log.Exception(exception, null, @"d:\_build\_work\197\s\Sources\BaseLibraries\XDeskBaseLibraries\ComponentKernelNET\Sources\IconHolder.h", 52);
				}
			}
		}

		#endregion
        #region implementation

		internal IconHolder(IXFIcon icon) : base()
		{
			m_icon = icon;
		}

		internal IconHolder() : this(null) {}

        protected virtual IXFIcon GetIcon()
        {
            return m_icon;
        }

		#endregion
	}

}
