/*
 * Pairs a list of PELine segments with one Level value. Both are stored as given and can be
 * replaced through their properties, so the list object is shared with whoever passed it in.
 */
using System;
using System.Collections.Generic;

namespace CS
{
    class PELinelist
    {
        private List<PELine> _Line;
        private Double _Level;

        public PELinelist(List<PELine> Line,Double Level)
        {
            _Line = Line;
            _Level = Level;
        }

        public List<PELine> Line
        {
            get
            {
                return _Line;
            }
            set
            {
                _Line = value;
            }
        }

        public Double Level
        {
            get
            {
                return _Level;
            }
            set
            {
                _Level = value;   
            }
        }
    }
}
