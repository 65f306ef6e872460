/*
 * Contract for saving campaign contacts from a list of update data, and for asking whether that
 * same list holds an answered campaign of a given type.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.CRM;

namespace MelveLin.DTO.Interfaces.CRM
{
    public interface ICacCampanhaModulo
    {
        void GravarContatoCampanha(int empresa, int revenda, int usuario, string tipo, List<DadosCampanhaAtualizacaoModel> dadosCampanhaAtualizacao);
        bool PossuiCampanhaRespondida(List<DadosCampanhaAtualizacaoModel> dadosCampanhaAtualizacao, string tipoCampanha);
    }
}
