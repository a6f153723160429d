/*
 * Contract for disposable elements that can also be told to refresh.
 */
using System;

namespace Bravevia.Laser.CommonControls
{
    internal interface ILaserElement : IDisposable
    {
        void Refresh();
    }
}
