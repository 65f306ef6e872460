/*
 * Alerts starts as an empty list, so callers can add to it without a null check.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ResponseConfirmaVendaModel
    {
        public List<string> Alerts { get; set; } = new List<string>();
    }
}
