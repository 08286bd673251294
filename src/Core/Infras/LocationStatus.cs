    /*
     * Outcome of a location lookup, with explicit values 0 through 3.
     */
    namespace DraveTo.Core.Infras
    {
        public enum LocationStatus
        {
            NotEnalbed = 0,
            Found = 1,
            NotFound = 2,
            Error = 3
        }
    }
