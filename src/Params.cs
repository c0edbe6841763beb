using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spalva {
    /*EFFECT PARAMETERS:  These implement the Clone interface, each
     * contains no less than one Spalva object, and determines what parameters
     * are passed to given effect functions. 
     * 
     * Could be collapsed to eliminate duplication.
     */
    public class Params {
        /// <summary>
        /// Every Clone here swaps its object reference for one found through level.PlayerRoom and
        /// keeps the plain values, so the old room or player must still reach its level.
        /// </summary>
        public struct Loc : ICloneableParam<Loc> {

            //position on which to call an add gameobject method
            public Rectangle pos;
            public Spalva.Room room;


            //simple constructor
            public Loc(Spalva.Room room, Rectangle pos) {
                this.room = room;
                this.pos = pos;
            }


            //method to clone parameter, returns a new parameter with the level update room as target
            //still depracated.
            public Loc Clone() {
                // Keeps the rectangle but always targets the room the player is currently in.
                return new Loc(room.level.PlayerRoom, pos);
            }
        }

        public struct Dest : ICloneableParam<Dest> {

            //position with which to change player position and the target player
            public Vector2 pos;
            public Spalva.Player player;


            //simple constructor
            public Dest(Vector2 pos, Spalva.Player player) {
                this.player = player;
                this.pos = pos;
            }


            //clone, keeps position, gets new target to account for level switching
            public Dest Clone() {
                // The destination stays the same and only the player reference is looked up again.
                return new Dest(pos, player.Room.level.PlayerRoom.player);
            }
        }

        //basically the same as below
        public struct ColorChange : ICloneableParam<ColorChange>
        {
            public Color color;
            public Spalva.Player player;

            public ColorChange(Color color, Spalva.Player player)
            {
                this.color = color;
                this.player = player;
            }

            public ColorChange Clone()
            {
                // The same colour, applied to the player found through the current room.
                return new ColorChange(color, player.Room.level.PlayerRoom.player);
            }
        }

        public struct Attr : ICloneableParam<Attr> {

            //variable name, player target, variable's new value
            public Spalva.Player.Attribute attr;
            public Spalva.Player player;
            public float value;


            //simple constructor
            public Attr(Spalva.Player.Attribute attr, Spalva.Player player, float value) {
                this.value = value;
                this.attr = attr;
                this.player = player;
            }


            //clone, keeps data, gets new target
            public Attr Clone() {
                // attr and value are kept unchanged; only the target player changes.
                return new Attr(attr, player.Room.level.PlayerRoom.player, value);
            }
        }

        public struct Player : ICloneableParam<Player> {

            //simple playerWrapper, keep player so player effects don't have to pass
            //in the player target
            public Spalva.Player player;


            //simple constructor
            public Player(Spalva.Player player) {
                this.player = player;
            }


            //clone, gets new target to reflect level update 
            public Player Clone() {
                // Looks the player up through the current room, so the stored player must still
                // belong to a room inside a level.
                return new Player(player.Room.level.PlayerRoom.player);
            }
        }

        public struct Engine : ICloneableParam<Engine> {

            //wrapper for engine so the engine doesn't need to be passed in
            //each effect
            public Spalva.Engine game;


            //simple constructor
            public Engine(Spalva.Engine game) {
                this.game = game;
            }


            //clone, gets new references to engine -- hasn't been deprecated because
            //engine is often used by itself in relation to effects for its level.
            public Engine Clone() {
                // The same engine reference is kept, since nothing here ties it to a room.
                return new Engine(game);
            }
        }

        //wrapper for a Room so the level doesn't need to be passed in for
        //room effects -- only level effects pass in the level everything else is done
        //via wrapper
        public struct Room : ICloneableParam<Room> {

            //simple wrapper for effects
            public Spalva.Room room;


            //simple constructor
            public Room(Spalva.Room room) {
                this.room = room;
            }


            //gets corresponding room in the level to clone for the level update method
            public Room Clone() {
                // An active room maps to the player's current room; any other room is looked up in
                // the level's room array by its position, so position must hold valid whole-number
                // indices.
                return new Room(room.active ? room.level.PlayerRoom : room.level.GetRooms()[(int)room.position.X, (int)room.position.Y]);
            }
        }
    }
}
