using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Spalva {

    public class Grid {

        //instance variables
        private ICollection<GameObject>[,,] cells;    //a 3D array of LinkedLists containing GameObjects
        /// <summary>
        /// Each cell appears here at most once, because Add only registers a cell when it goes from
        /// empty to non-empty.
        /// </summary>
        private ICollection<ICollection<GameObject>> inUse; //A LinkedList containing all the cells that currently have objects, allows faster clearing
        private float xdim, ydim;    //The width and height of each cell
        private float x0, y0;    //the position of the upper left corner of the grid
        private int layers;    //The number of layers
        private int count; //a debug variable that tracks how many items are getting added to the grid

        //a simple boolean to test if the grid is empty, so collision doesn't have to be checked
        public bool Empty()
        {
            // True when no cell holds an object, since every non-empty cell is listed in inUse.
            return inUse.Count == 0;
        }

        //simple constructors
        //Creates a grid with a specified width, height, x and y coordinates, and number of layers
        //Builds cells within grid
        public Grid(Rectangle bounds, int xdim, int ydim, int layers)
        {
            this.xdim = xdim;
            this.ydim = ydim;
            this.x0 = bounds.X;
            this.y0 = bounds.Y;
            
            this.layers = layers;
            // Cell counts use integer division, so a partial strip at the right or bottom edge
            // gets no cell; e.g. width 1000 with xdim 25 gives 40 columns, width 1010 still gives
            // 40.
            cells = new LinkedList<GameObject>[bounds.Width / xdim, bounds.Height / ydim, layers];
            Build();
            // Created after Build so the grid starts with every cell empty and nothing registered
            // as in use.
            inUse = new LinkedList<ICollection<GameObject>>();
        }

        //Builds each individual cell in the cells array, which is just a LinkedList for each 
        //XY pair for each layer
        private void Build()
        {
            // Dimensions 0 and 1 use GetUpperBound inclusively, so the loops run to the last
            // index.
            for (int i = 0; i <= cells.GetUpperBound(0); i++ )
                for (int j = 0; j <= cells.GetUpperBound(1); j++ )
                    for (int k = 0; k < layers; k++ ) //k = layers, not cells.getupperbound(2) because we want
                                                      //an actual array length, not the count of the highest index
                        cells[i, j, k] = new LinkedList<GameObject>();
        }

        //Public function that returns an iterable collection of objects in the grid within the parameter Rectangle.  Used to find
        //what objects need to be updated or drawn.
        public IEnumerable<GameObject> InView(Rectangle FOV, int depth)
        {
            //Find the range of cells within the rectangle
            int minX = Math.Max(0, GetX(FOV.Left) - 1);
            // Starts one cell above and left of the view so objects straddling the edge are still
            // returned.
            int minY = Math.Max(0, GetY(FOV.Top) - 1);
            // The max bounds are exclusive in the loops below, and GetX clamps first, so adding
            // one can reach exactly the column count and no further.
            int maxX = GetX(FOV.Right ) + 1;
            int maxY = GetY(FOV.Bottom) + 1;

            ICollection<GameObject> result = new LinkedList<GameObject>();

            for (int x = minX; x < maxX; x++ )
            {
                for (int y = minY; y < maxY; y++ )
                {
                    // Only the requested layer is read; depth must lie in 0 to layers - 1.
                    foreach (GameObject g in cells[x, y, depth])
                    {
                        // An object spanning several cells is added once per cell, so the result
                        // can hold duplicates.
                        result.Add(g);
                    }
                }
            }
            return result;
        }

        //Adds an object in a specified layer into the grid.  If the specified cell is empty, the cell is added into the
        //inUse collection so the grid can be easily cleared.  The number of cells the GameObject is added to depends
        //on its dimension.  Larger objects are added into more cells.
        public void Add(GameObject o, int depth)
        {
            //Get the cell that contains the game object
            ICollection<GameObject> c = cells[GetX(o.dimensions.X), GetY(o.dimensions.Y), depth];

            //If the cell is empty, we need to add it to the inUse collection
            if (c.Count == 0)
            {
                // Registering the cell before its first insert keeps inUse in step with which
                // cells Clear must empty.
                inUse.Add(c);
            }

            //Adds game object to the cell
            c.Add(o);
            //debug
            count++;


            //Additional cells for objects larger than 25 x 25 pixels.  X and Y multiplier track how many cells the object
            //overlaps at upper left, upper right etc.
            for (int x = 0; x <= o.dimensions.Width / 25; x++)
            {
                // The extra cells use a fixed 25 pixel step rather than xdim and ydim; a 50 by 50
                // object at the origin lands in every cell at offsets 0, 25 and 50 but the first,
                // which holds it already.
                for (int y = (x == 0 ? 1 : 0); y <= o.dimensions.Height / 25; y++)
                {

                    //Exact same algorithm as above: for each cell, possibly add the cell to inUse and add the object.
                    c = cells[GetX(o.dimensions.X + 25 * x), GetY(o.dimensions.Y + 25 * y), depth];
                    if (c.Count == 0)
                    {
                        // Same registration rule as the first cell, so overlapping objects never
                        // list a cell twice.
                        inUse.Add(c);
                    }
                    c.Add(o);
                    // count tracks every cell insertion, not distinct objects.
                    count++;

                }
            }
        }


        //used when objects in the inUse collection are ready to be drawn once again
        public void Add(ICollection<GameObject> c, int depth)
        {
            foreach (GameObject g in c)
            {
                // Each object goes through the single-object Add, so multi-cell placement and
                // inUse registration still apply.
                Add(g, depth);
            }
        }


        //Meant to update an object when it moves; currently does nothing.
        public void Update(GameObject o, Rectangle oldDim, int depth)
        {

        }


        #region GetNeighbors


        //When an enemy is pushed or falls, we want to test its collision with other gameobjects quickly.  This function
        //is used to find all the game objects in neighboring cells so only relevant objects are tested
        public ICollection<GameObject> GetNeighbors(float x, float y) {

            // Searches layers 0 and 1 only, and passes no object to exclude, so everything nearby
            // is returned.
            return GetNeighbors(x, y, null, 2);
        }

        //Returns all objects within the 25 x 25 pixel range of the object.  Can be optimized to only return objects within two pixels or so
        //for faster objects.
        public ICollection<GameObject> GetNeighbors(GameObject o)
        {
            // Excludes o itself and widens the search by its size.
            return GetNeighbors(o.dimensions.X, o.dimensions.Y, o, 2);
        }


        //private helper, returns all objects within a block of cells around the position, clipped to the grid.
        private ICollection<GameObject> GetNeighbors(float px, float py, GameObject o, int layers)
        { 
            //Gets cell x and y from the position.
            int x = GetX(px);
            // Both coordinates are clamped, so a position outside the grid searches the nearest
            // edge cells.
            int y = GetY(py);


            //If an object is passed as a parameter, it is only added if it's not (the same as) the object passed in.
            if (o != null)
            {

                //This time, we want to return a LinkedList
                ICollection<GameObject> result = new LinkedList<GameObject>();

                //for-loop allows us to add game objects in a 5x5 grid, with limits to the left and top to avoid
                //accessing null cells.  The number of cells covered by the object
                //is accounted for in the bottom right corner, and cells are added for each layer.
                for (int i = Math.Max(0, x - 2); i < (x + 3 + (o.dimensions.Width / 25)) && i <= cells.GetUpperBound(0); i++)
                {
                    // The upper bound grows with the object's size in 25 pixel steps; a 50 pixel
                    // tall object at cell row 4 covers rows 2 through 8, clipped to the grid.
                    for (int j = Math.Max(0, y - 2); j < (y + 3 + (o.dimensions.Height / 25)) && j <= cells.GetUpperBound(1); j++)
                    {
                        // Here layers is the parameter, not the field, so only the first two
                        // layers are searched from the public overloads.
                        for (int k = 0; k < layers; k++)
                        {
                            //In each cell, looks at each individual object.
                            foreach (GameObject g in cells[i, j, k])
                            {
                                //If an object is passed in, it is not added to the collection. If o == null, every object is added
                                //(as is the case from the GetNeighbors(float,float) method
                                if (o == null || !(g == o))
                                    result.Add(g);
                            }
                        }
                    }
                }

                // An object in several searched cells appears once per cell.
                return result;
            }

            else
            {
                 //If not passed in, we also return a LinkedList.  I define a new variable
                //instead of using "result," because I feel like its more readable
                ICollection<GameObject> neighbors = new LinkedList<GameObject>();


                //for-loop allows us to add game objects in a 5x5 grid, with limits to the left and top to avoid
                //accessing null cells, and cells are added for each layer.
                for (int i = Math.Max(0, x - 2); i < (x + 3) && i <= cells.GetUpperBound(0); i++)
                {
                    for (int j = Math.Max(0, y - 2); j < (y + 3) && j <= cells.GetUpperBound(1); j++)
                    {
                        for (int k = 0; k < layers; k++)
                        {
                            //In each cell, looks at each individual object.
                            foreach (GameObject g in cells[i, j, k])
                                {
                                        //If an object is passed in, it is not added to the collection. If o == null, every object is added
                                        //(as is the case from the GetNeighbors(float,float) method
                                        if (o == null || !(g == o))
                                            neighbors.Add(g);
                                    
                                }
                        }
                    }
                }
                // o is always null on this branch, so the filter admits every object.
                return neighbors;
             }
        }
        
        //simple getters
        private int GetX(float px)
        {
            // The cast truncates toward zero, and the result is clamped, so positions left of x0
            // map to column 0.
            int result = (int)((px - x0)  / xdim);
            return Math.Max(Math.Min(result, cells.GetUpperBound(0)), 0);
        }

        private int GetY(float py)
        {
            // Same clamping as GetX, applied to rows.
            int result = (int)((py - y0) / ydim);
            return Math.Max(Math.Min(result, cells.GetUpperBound(1)), 0);
        }

        #endregion



        //Used to quickly clear the grid
        public void Clear()
        {
            foreach (ICollection<GameObject> c in inUse)
            {
                // Only registered cells are cleared, which is cheaper than walking the whole
                // array.
                c.Clear();
            }
            inUse.Clear();
            // Resets the insertion tally along with the cells.
            count = 0;
        }
           
    }
}
