/*
 * Holds a 25-float colour matrix that cannot change after creation. The constructor rejects null
 * or any other length and copies the input. Data returns a fresh copy each time, so neither the
 * caller's array nor a returned one can alter the stored matrix.
 */
using System;

namespace TalvaVel.Vision.Utilities
{
    internal class Scheme
    {
        #region C'tors

        public Scheme(float[] data)
        {
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (data.Length != 25)
            {
                throw new ArgumentException(nameof(data));
            }

            this._data = new float[25];

            for (int i = 0; i < 25; ++i)
            {
                this._data[i] = data[i];
            }
        }

        #endregion

        #region Public properties

        public float[] Data
        {
            get
            {
                float[] data = new float[25];

                for (int i = 0; i < 25; ++i)
                {
                    data[i] = this._data[i];
                }

                return data;
            }
        }

        #endregion

        #region Fields

        private readonly float[] _data;

        #endregion
    }
}
