using System;
using System.Collections.Generic;
using System.Linq;

namespace WPFControls {
    internal class UsedSpace {
        public double mTop;
        public double mHeight;

        public UsedSpace( double t, double h ) {
            mTop = t;
            mHeight = h;
        }
    }

    // Little helper class that allows other objects to be lazy, and mark off space they use one by one.
    // Used for formulas.
    internal class AvailableSpaceHelper {
        public AvailableSpaceHelper() {
            mUsedSpaces = new Dictionary<int, List<UsedSpace>>();
        }

        /// <summary>
        /// Spans are kept per column in the order they are added.
        /// </summary>
        public void UsingSpace( int column, double top, double height ) {
            if( !mUsedSpaces.ContainsKey( column ) )
                mUsedSpaces.Add( column, new List<UsedSpace>() );
            mUsedSpaces[ column ].Add( new UsedSpace( top, height ) );
        }

        /// <summary>
        /// Walks the spans in the order they were added, pushing the candidate top below each one.
        /// It stops at the first span that starts below the candidate's bottom. For example, below 0,
        /// height 10 and spans (0,12) then (15,5) give 20; spans (0,12) then (30,5) give 12.
        /// </summary>
        public double GetFirstAvailableSpace( int column, double below, double ourHeight ) {
            if( !mUsedSpaces.ContainsKey( column ) )
                return below;
            double t = below;
            double b = t + ourHeight;
            foreach( UsedSpace u in mUsedSpaces[ column ] ) {
                if( u.mTop > b )
                    return t;
                t = Math.Max( t, u.mTop + u.mHeight );
                b = t + ourHeight;
            }

            return t;
        }
        private Dictionary<int, List<UsedSpace>> mUsedSpaces; // Key is the 0 based column index, never negative
    }
}
