/*
 * Carries Empresa and Revenda codes, which have no validation attributes, along with a list of
 * campaign update entries.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class AtualizacaoCampanhaModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public List<DadosCampanhaAtualizacaoModel> DadosCampanhaAtualizacao { get; set; }

    }
}
