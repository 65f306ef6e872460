/*
 * Pairs a contact number with the list of customer records found for it.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral
{
    public class BuscaClienteAtendimentoBalcaoAutoBuscaModel
    {
        public long Contato { get; set; }

        public List<BuscaClienteAtendimentoBalcaoModel> DadosClienteAtendimento { get; set; }
    }
}
