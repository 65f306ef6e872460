/*
 * Holds one delivery-forecast date in a public field instead of a property.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class BuscarPrevisaoEntregaModel
    {
        public DateTime Data;
    }
}
