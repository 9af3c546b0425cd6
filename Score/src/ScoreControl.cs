/*
 * Paints one image stretched to fill the control's whole client area, double-buffered, and
 * repaints on every resize. BlockPaint suppresses painting entirely, and the Image setter ignores
 * null. OnPaint draws only when the image and its target rectangle both have nonzero size, then
 * logs any exception to the console.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace Score
{
    public class ScoreControl : Control, IDisposable
    {
        Image _img = null;
        bool _blockPaint = false;
        public ScoreControl()
        {
            ScoreControl c = this;


            // Update user Style flags
            c.SetStyle(ControlStyles.DoubleBuffer, true);
            // With UserPaint, the control skips background erasing and draws only in OnPaint,
            // which reduces flicker alongside the double buffer.
            c.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            c.SetStyle(ControlStyles.UserPaint, true);
        }

        public bool BlockPaint
        {
            get
            {
                return this._blockPaint;
            }
            set
            {
                this._blockPaint = value;
            }
        }

        // ---------------------------------------------------------------

        // ---------------------------------------------------------------
        public void SizeMode(PictureBoxSizeMode mode)
        {

        }


        // ---------------------------------------------------------------
        public Image Image
        {
            get
            {
                return _img;
            }
            set
            {
                // A null assignment leaves the previous image in place.
                if (value != null)
                    this._img = value;
            }
        }


        // ---------------------------------------------------------------
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Repaints everything so the image is rescaled to the new client size.
            Invalidate();
        }

        // ---------------------------------------------------------------
        Rectangle ImageRectangle
        {
            get
            {
                // Stays empty without an image; otherwise a 300x200 client gives (0,0,300,200),
                // stretching the image regardless of its aspect ratio.
                Rectangle r = new Rectangle(0, 0, 0, 0);
                if (this._img != null)
                    r.Size = this.ClientSize;
                return r;
            }
        }

        // ---------------------------------------------------------------
        protected override void OnPaint(PaintEventArgs e)
        {
            // Blocking also skips base.OnPaint, so Paint handlers don't run.
            if (_blockPaint==true)
                return;

            
            try
            {
                if (_img != null && _img.Width != 0 && _img.Height != 0)
                    if (ImageRectangle.Width != 0)
                        if (ImageRectangle.Height != 0)
                        {
                            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                            e.Graphics.DrawImage(_img, ImageRectangle);
                        }
                // Raises the Paint event after the image is drawn, so handlers draw on top of it.
                base.OnPaint(e);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Caught exception: " + ex.Message);
                if (ex.InnerException != null)
                    System.Console.WriteLine("    " + ex.InnerException.Message);
            }
        }

    }
}
