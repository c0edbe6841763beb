/*
 * Base for everything placed in a room: it holds a square bounding rectangle, a velocity, a colour
 * and a layered animation, and gives subclasses hooks for updating, colliding and drawing.
 * Initialize must run first, since it links the object to its room and level and takes a creation
 * index that later decides draw depth. Update sets the updated flag, and FinalizeUpdate clears it.
 * The recursive searches setFalling and canPushDir walk the room grid's neighbours to gather every
 * object that moves together, and they return null when one of those objects cannot move.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Input;

namespace Spalva
{
    /**
     * Base class for every type of object.
     */
    public abstract class GameObject
    {
        protected const int PUSH_SPEED = 1;
        public const int FALL_RATE = 1;
        protected Animation anim;
        protected Level level;

        public Rectangle dimensions;
        public Vector2 velocity;
        public bool pushed;
        protected int targetSize;
        public float fallRate;
        /** <summary>Used to keep track of falling objects during falling cycles.</summary> */
        public bool fellSet;
        /** <summary>Used to keep track of falling objects during falling cycles.</summary> */
        public bool fellChecked;
        public bool defaultMask;
        public bool movingEnemy;
        private int objectOffset;

        /// <summary>
        /// Every collection this object joined through AddTo, so that Destroy can take it out of
        /// all of them.
        /// </summary>
        private ICollection<ICollection<GameObject>> memberList;
        
        protected bool updated;
        protected bool active;

        public Room Room { get; set; }
        public Color color = new Color(0.01f, 0.01f, 0.01f, 0.01f);
        public int shadowAlphaChannel = 75;
        protected float layer = 0.5f;

        protected GameObject()
        { }

        protected void Initialize(Room room,
                                  int targetSize,
                                  Vector2 position)
        {
            this.level = room.level;
            this.Room = room;
            this.targetSize = targetSize;

            this.dimensions = new Rectangle((int)position.X, (int)position.Y, targetSize, targetSize);
            this.velocity = new Vector2(0, 0);

            this.memberList = new LinkedList<ICollection<GameObject>>();
            // The post-increment gives this object the room's current count as its unique index
            // and raises the count for the next object.
            this.objectOffset = room.objectCount++;
        }


        public virtual void Update(GameTime time, KeyboardState ks)
        {
            // An object outside the room's bounds is queued for destruction only if it can fall or
            // be pushed. Any other object stays even when it is off the room.
            if (!Room.Bounds.Intersects(this.dimensions))
            {
                if (CanFall() || IsPushable())
                    Room.QueueToDestroy(this);
            }

            updated = true;
        }

        protected float GetLayer()
        {
            // Offsets the depth by the creation index so that objects sharing a base layer don't
            // tie. With layer 0.5, index 3 and 10 objects, the result is 0.5 + 3 / 1000 = 0.503.
            // The result always stays below layer + 0.01.
            return layer + this.objectOffset / (this.Room.objectCount * 100f);
        }

        public void FinalizeUpdate()
        {
            updated = false;
        }

        public void AddTo(ICollection<GameObject> c)
        {
            c.Add(this);
            memberList.Add(c);
        }

        public virtual void Destroy()
        {
            foreach (ICollection<GameObject> other in this.memberList)
            {
                other.Remove(this);
            }
        }

        public virtual void CollisionCheck()
        {}

        public virtual void Collide()
        { }

        public delegate void DrawDel(SpriteBatch spriteBatch, Rectangle source, Texture2D tex);

        protected virtual void DrawLayer1(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        { }

        protected virtual void DrawLayer2(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        { }

        protected virtual void DrawLayer3(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        { }

        protected virtual void DrawLayer4(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        { }

        public virtual void DrawLayer(int i, SpriteBatch spriteBatch)
        {
            if (anim == null)
                return;
            // Layers are numbered from 1 here and from 0 inside the animation, so layer 1 draws
            // the animation's first layer.
            anim.DrawNext(i-1, spriteBatch);
        }

        public virtual bool IsPushable()
        {
            return false;
        }

        //Whether this object can fall, and thus push other objects (effectively)
        public virtual bool CanFall()
        {
            return false;
        }

        //Should return a deep copy.
        public virtual GameObject Clone()
        {
            return null;
        }

        public Rectangle DrawingLoc()
        {
            int x, y, w, h;
            x = drawingX(false);
            y = drawingY(false);
            w = drawingX(true);
            h = drawingY(true);
            // Width and height are the scaled right and bottom edges minus the scaled left and top
            // edges, so objects that share an edge still meet after truncation. For example, X 10,
            // width 16, FOV left 0 and scale 1.5 give x 15 and a right edge of 39, so the width is
            // 24.
            return new Rectangle(x, y, w - x, h - y);
        }

        protected int drawingX(bool width)
        {
            // Converts to screen space: subtract the field-of-view origin, add the width when the
            // right edge is wanted, then multiply by the room's scale and truncate.
            return (int)((dimensions.X - Room.FOV.Left + (width ? dimensions.Width : 0)) * Room.Scale());
        }

        protected int drawingY(bool height)
        {
            return (int)((dimensions.Y - Room.FOV.Top + (height ? dimensions.Height : 0)) * Room.Scale());
        }

        /** <summary>List and all connected touching colored objects that are not self should also have this applied to them.
        /// Should return the total list of the Objects that are set falling.</summary> */
        public virtual ICollection<GameObject> setFalling(ICollection<GameObject> currentList)
        {
            if(!CanFall())
                return null;

            if(!currentList.Contains(this))
                currentList.Add(this);

            ICollection<GameObject> toCheck = Room.Grid.GetNeighbors(this);

            bool kill = false;
            //Recursively checks if any countinuous against objects are this color

            foreach (GameObject o in toCheck)
            {
                // Each test uses next-step positions. This rectangle moves by its horizontal
                // velocity and by fallRate, and every other rectangle except the player's moves by
                // its own horizontal velocity.
                Rectangle rec = o.dimensions, rec2 = this.dimensions;

                if (!o.Equals(Room.player))
                    rec.X += (int)(o.velocity.X);

                rec2.X += (int)(velocity.X);
                rec2.Y += (int)(fallRate);

                if (rec.Intersects(rec2))
                {//Collides with o

                    if (o.Equals(Room.player) && o.color.Equals(this.color))
                    {
                        //I touch the player, and we are of the same color
                    }
                    else if (o.Equals(Room.player) && !color.Equals(Room.backgroundColor))
                    {//Player that I am not on the same color as collides with me, I should then fall on him
                        //Check to see if something is touching him (and not me)
                        Rectangle rec3 = rec;
                        // Looks one pixel below the player's rectangle. Any other neighbour there
                        // means the player is caught between this falling object and something
                        // under him.
                        rec3.Y += 1;

                        foreach (GameObject oo in Room.Grid.GetNeighbors(Room.player))
                        {
                            if (oo.Equals(Room.player))
                                continue;

                            Rectangle reco = oo.dimensions;
                            reco.X += (int)oo.velocity.X;

                            if (reco.Intersects(rec3))
                            {
                                //Touching player, he gets crushed
                                kill = true;
                            }
                        }

                        if (!kill)
                        {//Nothing touches on him, the player falls.
                            // With nothing beneath him, the player is moved down one pixel and
                            // given a downward speed of at least 1, so he is carried down instead
                            // of crushed.
                            Room.player.dimensions.Y++;
                            Room.player.velocity.Y = Math.Max(Room.player.velocity.Y, 1);
                        }

                    }
                    else if (currentList.Contains(o))
                    {
                        //We have already added this one by clearly being the top most object.
                        continue;
                    }
                    else if (o.setFalling(currentList) == null)
                    {
                        // One connected object that cannot fall stops the whole group, and the
                        // null passes back up through every recursive call.
                        return null;
                    }
                }
            }

            if (kill)
            {
                // The crush is applied only after every neighbour has been checked.
                Room.level.Kill();
            }

            return currentList;
        }

        protected Animation CreateAnim(Texture2D[] tex)
        {
            // Uses the current dimensions, so it must come after Initialize.
            return CreateAnim(tex, dimensions.Height, dimensions.Width, 0, 0, 0, false);
        }

        protected Animation CreateAnim(Texture2D[] tex, int height, int width, int n, int c, int s, bool autotick)
        {
            // At most four textures are used, each bound to its own DrawLayer hook. Extra textures
            // are ignored, and an empty array fails at tex[0].
            int numTex = Math.Min(4, tex.Length);
            Animation.Layer[] l = new Animation.Layer[numTex];
            l[0] = new Animation.Layer(DrawLayer1, tex[0]);
            if (numTex > 1)
                l[1] = new Animation.Layer(DrawLayer2, tex[1]);
            if (numTex > 2)
                l[2] = new Animation.Layer(DrawLayer3, tex[2]);
            if (numTex > 3)
                l[3] = new Animation.Layer(DrawLayer4, tex[3]);

            return new Animation(l, height, width, n, c, s, autotick);
        }

        /// <summary>
        /// This overload turns auto-tick on. The five-number overload below passes s = 1 with
        /// auto-tick off.
        /// </summary>
        protected Animation CreateAnim(Texture2D[] tex, int height, int width, int n, int c, int s)
        {
            return CreateAnim(tex, height, width, n, c, s, true);
        }

        protected Animation CreateAnim(Texture2D[] tex, int height, int width, int n, int c)
        {
            return CreateAnim(tex, height, width, n, c, 1, false);
        }

        /** <returns> The list of objects that can be pushed, null if it can't be pushed.</returns> */
        public virtual ICollection<GameObject> canPushDir(float dir)
        {
            // Only objects that can be pushed or can fall may move. Anything else makes the
            // caller's push fail.
            if (!IsPushable() && !CanFall())
                return null;

            //Looks one in front of me, and one above front.
            float rec_x;

            // Probes one pixel ahead in the push direction. A dir of 0 counts as leftward.
            if (dir > 0)
                rec_x = dimensions.X + 1;
            else
                rec_x = dimensions.X - 1;

            ICollection<GameObject> pushedObjects = new List<GameObject>();

            foreach (GameObject o in Room.Grid.GetNeighbors(this))
            {
                Rectangle front = new Rectangle((int)rec_x, dimensions.Y, dimensions.Width, dimensions.Height);
                // front2 is the same probe one pixel higher. An object resting diagonally above
                // and ahead is carried along when it can move, but it never blocks the push.
                Rectangle front2 = front;
                front2.Y -= 1;

                if (o.dimensions.Intersects(front))
                {
                    // Marks this object as reached. Objects already marked are not searched again,
                    // and the flag is not cleared in this method.
                    pushed = true;
                    if (!o.pushed)
                    {
                        ICollection<GameObject> ptmp = o.canPushDir(dir);

                        // Something directly ahead that cannot move makes the whole push fail.
                        if (ptmp == null)
                            return null;

                        foreach (GameObject g in ptmp)
                        {
                            pushedObjects.Add(g);
                        }
                    }
                }
                else if (o.dimensions.Intersects(front2))
                {
                    pushed = true;
                    if (!o.pushed)
                    {
                        ICollection<GameObject> ptmp = o.canPushDir(dir);
                        if (ptmp != null)
                        {
                            foreach (GameObject g in ptmp)
                            {
                                pushedObjects.Add(g);
                            }
                        }
                    }
                }
            }

            // This object is added last, after everything it pushes.
            pushedObjects.Add(this);
            return pushedObjects;
        }
    }
}
