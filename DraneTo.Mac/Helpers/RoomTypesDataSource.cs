/*
 * Feeds an NSComboBox from an in-memory list of Room objects. AppKit calls the overrides to count,
 * show, match and autocomplete items by room name. Callers fill the list with Add and Clear, and
 * map a selected index back to its Room.
 */
using AppKit;
using Foundation;
using RalnoVan.DraneTo.Shared.Models;
using System;
using System.Collections.Generic;

namespace DraneTo.Mac.Helpers
{
    public class RoomTypesDataSource : NSComboBoxDataSource
    {
        List<Room> _rooms;

        public RoomTypesDataSource()
        {
            _rooms = new List<Room>();
        }

        public override string CompletedString(NSComboBox comboBox, string uncompletedString)
        {
            // Returns the name of the first room, in insertion order, whose name starts with the
            // typed text ignoring case, or null when none does.
            return _rooms.Find(x => x.ItsRoomName.StartsWith(uncompletedString, StringComparison.OrdinalIgnoreCase))?.ItsRoomName;
        }

        public override nint IndexOfItem(NSComboBox comboBox, string value) => _rooms.FindIndex(x => x.ItsRoomName.Equals(value, StringComparison.OrdinalIgnoreCase));


        public override nint ItemCount(NSComboBox comboBox) => _rooms.Count;

        public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
        {
            return NSObject.FromObject(_rooms[(int)index].ItsRoomName);
        }

        public void Add(Room room)
        {
            _rooms.Add(room);
        }

        public void Clear()
        {
            _rooms.Clear();
        }

        public Room GetItemFromIndex(nint index)
        {
            // An index of -1 or one past the end gives null instead of throwing.
            if (index == -1 || index >= _rooms.Count)
            {
                return null;
            }

            return _rooms[(int)index];
        }
    }
}
