/*
 * Records the source rectangle that each DrawNext hands the layer, to check which frame
 * RestartFrom and RepeatFrom select.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace Spalva.Tests
{
    public class AnimationTests
    {
        [Fact]
        public void RestartFromShowsTheFrameAskedForAndRepeatFromLoopsBackToIt()
        {
            // Five 10 by 10 frames, three to a row, one tick a frame.
            List<Rectangle> drawn = new List<Rectangle>();
            Animation anim = new Animation(new[] { new Animation.Layer((batch, source, tex) => drawn.Add(source), null) }, 10, 10, 5, 3, 1, false);
            anim.RestartFrom(4);
            anim.DrawNext(0, null);
            anim.RepeatFrom(1);
            anim.Tick();
            anim.DrawNext(0, null);
            // Frames run three to a row, so frame 4 is column 1, row 1, giving (10, 10), and frame
            // 1 is column 1, row 0, giving (10, 0).
            Assert.Equal(new[] { new Rectangle(10, 10, 10, 10), new Rectangle(10, 0, 10, 10) }, drawn);
        }
    }
}
