/*
 * Pairs a token string with the optional date it was recorded.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class InfoTokenModel
    {
        public DateTime? DataToken { get; set; }
        public string TokenStone { get; set; }
    }
}
