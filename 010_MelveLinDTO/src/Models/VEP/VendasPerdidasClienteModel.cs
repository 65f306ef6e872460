/*
 * One lost-sale record for a client: contact id, public price, date, an int quantity, a name, the
 * stock item code and description, and the reason text.
 */
using System;

namespace MelveLin.DTO.Models.VEP
{
    public class VendasPerdidasClienteModel
    {
        public long Contato { get; set; }

        public double PrecoPublico { get; set; }

        public DateTime DataVendaPerdida { get; set; }

        public int Quantidade { get; set; }

        public string Nome { get; set; }

        public string ItemEstoquePub { get; set; }

        public string DesItemEstoque { get; set; }

        public string DesMotivo { get; set; }
    }
}
