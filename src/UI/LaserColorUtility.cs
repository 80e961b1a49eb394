/*
 * Holds no state; its only member is an empty constructor.
 */
using UnityEngine;

namespace Scrpts.UI
{
    public class LaserColorUtility
    {
        public LaserColorUtility()
        {

        }
    }
}
