/*
 * Holds filter values for a statement lookup in public fields: AccountId, Before and After
 * strings, an optional date range and a Type list.
 */
using System;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class ConsultaExtratoStoneRequest
    {
        public string AccountId;
        public string Before;
        public string After;
        /// <summary>
        /// StartDateTime and EndDateTime are nullable, so either bound can be left unset instead of
        /// defaulting to DateTime.MinValue.
        /// </summary>
        public DateTime? StartDateTime;
        public DateTime? EndDateTime;
        public string[] Type;
    }
}
