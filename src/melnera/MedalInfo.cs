/*
 * Plain data holder for a medal: an attach flag, an icon, a time value and a title.
 */
using UnityEngine;

namespace melnera
{
    public class MedalInfo
    {
        public bool attach;
        public string icon;
        public long time;
        public string title;
    }
}
