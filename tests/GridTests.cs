/*
 * Checks the spatial grid that files objects by cell and layer: each test builds a 200 by 150 grid
 * of 25 by 25 cells with three layers and asserts what InView, GetNeighbors, Empty and Clear
 * return.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Spalva.Tests
{
    public class GridTests
    {
        /// <summary>
        /// A Player with only its rectangle set, 12 by 24 unless given.
        /// </summary>
        static Player At(int x, int y, int width = 12, int height = 24)
        {
            return new Player { dimensions = new Rectangle(x, y, width, height) };
        }

        [Fact]
        public void PlacesObjectsInTheCellsOfTheirLayerAndFindsThemInView()
        {
            // That is 8 columns and 6 rows; near at (30, 30) lies in column 1, row 1, the cell the
            // first view covers.
            Grid grid = new Grid(new Rectangle(0, 0, 200, 150), 25, 25, 3);
            Player near = At(30, 30), big = At(100, 50, 50, 50);
            grid.Add(near, 0);
            grid.Add(big, 1);
            Assert.Contains(near, grid.InView(new Rectangle(25, 25, 25, 25), 0));
            Assert.DoesNotContain(near, grid.InView(new Rectangle(25, 25, 25, 25), 1));
            Assert.DoesNotContain(near, grid.InView(new Rectangle(150, 100, 50, 50), 0));
            // A larger object is also listed in the cells its far corner covers.
            Assert.Contains(big, grid.InView(new Rectangle(175, 125, 25, 25), 1));
            Assert.DoesNotContain(big, grid.InView(new Rectangle(175, 0, 25, 25), 1));
            // and in every cell of its first row, from the first column to the last.
            Player wide = At(0, 0, 150, 25);
            grid.Add(wide, 2);
            Assert.Contains(wide, grid.InView(new Rectangle(150, 0, 0, 0), 2));
        }

        [Fact]
        public void NeighboursAreClampedToTheEdgesSkipTheObjectAskingAndLayerTwo()
        {
            Grid grid = new Grid(new Rectangle(0, 0, 200, 150), 25, 25, 3);
            // corner and beside share cell (0, 0), far is in the last cell and shadow is on layer
            // 2.
            Player corner = At(0, 0), far = At(190, 140), beside = At(20, 10), shadow = At(5, 5);
            grid.Add(corner, 0);
            grid.Add(far, 1);
            grid.Add(beside, 1);
            grid.Add(shadow, 2);
            // Points outside the grid are clamped to the nearest edge cell.
            Assert.Contains(corner, grid.GetNeighbors(-100, -100));
            Assert.Contains(far, grid.GetNeighbors(900, 900));
            Assert.DoesNotContain(far, grid.GetNeighbors(0, 0));
            Assert.DoesNotContain(shadow, grid.GetNeighbors(0, 0));
            // Leaves out the object asked about; Distinct lets the test tolerate repeats.
            Assert.Equal(new[] { beside }, grid.GetNeighbors(corner).Distinct());
        }

        [Fact]
        public void ClearEmptiesEveryCell()
        {
            Grid grid = new Grid(new Rectangle(0, 0, 200, 150), 25, 25, 3);
            grid.Add(At(30, 30), 0);
            grid.Add(At(100, 50, 50, 50), 2);
            Assert.False(grid.Empty());
            grid.Clear();
            Assert.True(grid.Empty());
            Assert.Empty(grid.InView(new Rectangle(0, 0, 200, 150), 0));
            Assert.Empty(grid.InView(new Rectangle(0, 0, 200, 150), 2));
        }
    }
}
