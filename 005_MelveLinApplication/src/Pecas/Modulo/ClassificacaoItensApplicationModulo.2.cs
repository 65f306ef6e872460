/*
 * Runs the item classification as a scheduled job. It reads the filter parameters stored for the
 * schedule identified by menu and contador. It passes them to
 * ClassificacaoItensModulo.ExecutaClassificacaoItens and then returns an empty string.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Pecas.Modulos;
using System.Collections.Generic;

namespace MelveLin.Application.Pecas.Modulo
{
    public partial class ClassificacaoItensApplicationModulo : IMelveLinGerAgendamentoModulo
    {
        public string ExecutarAgendamento(int menu, int contador)
        {
            MelveLin.Geral.Modulos.GerAgendamentoBaseModulo gerAgendamentoBaseModulo = new GerAgendamentoBaseModulo((IMelveLinDbContext)null);

            ClassificacaoItensModulo.ExecutaClassificacaoItens(gerAgendamentoBaseModulo.ObterAgendamentosMelveLin<ClassificaItensRequest>(menu, contador).ParametrosFiltro);
            return "";
        }
    }
}
