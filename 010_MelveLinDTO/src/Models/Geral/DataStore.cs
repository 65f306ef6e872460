/*
 * Stores one value, set as a boolean or a string and read back as either, and records the local
 * time of each set. Setters return the same instance so calls can be chained.
 */
using System;
using System.Linq.Expressions;

namespace MelveLin.DTO.Models.Geral
{
    public class DataStore
    {
        private const int C_VAL_PARAM = 15;
        private object _data;
        private DateTime _lastChange;

        public DataStore()
        {
            // Until the first SetData call, a new instance reports a last change 20 days before
            // construction.
            this._lastChange = DateTime.Now.AddDays(-20);
        }

        public DataStore SetData(bool value)
        {
            // Booleans are stored as "T" or "F". GetDataAsBoolean is true only for "T", so
            // SetData("T") also reads as true, and null reads as false.
            this._data = value ? "T" : "F";
            this._lastChange = DateTime.Now;
            return this;
        }

        public DataStore SetData(string value)
        {
            this._data = value;
            this._lastChange = DateTime.Now;
            return this;
        }

        public bool GetDataAsBoolean()
        {
            return this._data?.ToString() == "T";
        }

        public string GetDataAsString()
        {
            return this._data?.ToString();
        }

        public DateTime LastChange()
        {
            return _lastChange;
        }
    }
}
