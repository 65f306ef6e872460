/*
 * Holds one int and one text company identifier, non-nullable start and end DateTimes that default
 * to DateTime.MinValue when omitted, and int and string filters.
 */
using System;

namespace MelveLin.DTO.Requests.Geral.RelatoriosApollo
{
    public class ComissaoMecanicoHorasTrabalhadasRequest
    {
        public int Empresa { get; set; }

        public string Revenda { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime DataFim { get; set; }

        public int NroOs { get; set; }

        public string Mecanico { get; set; }

        public string EquipeMecanico { get; set; }

        public int SituacaoOs { get; set; }
    }
}
