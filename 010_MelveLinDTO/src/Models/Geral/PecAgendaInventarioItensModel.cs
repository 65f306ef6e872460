using System;
using MelveLin.DTO.Requests.BeltaroAutoIntegrador;

namespace MelveLin.DTO.Models.Geral
{
    public class PecAgendaInventarioItensModel : GerAgendamentoBaseModel
    {
        public PecAgendaInventarioItensModel() { }

        /// <summary>
        /// Copies the stored schedule field by field, as the other schedule models do; the filter comes from the stored
        /// configuration and the message body from CorpoMensagemTexto.
        /// </summary>
        public PecAgendaInventarioItensModel(GerAgendamentoModel agenda)
        {
            Contador = agenda.Contador;
            CorpoNoAssunto = agenda.CorpoNoAssunto;
            DiaGeracao = agenda.DiaGeracao;
            EmailDestino = agenda.EmailDestino;
            Empresa = agenda.Empresa;
            Frequencia = agenda.Frequencia;
            HoraGeracao = agenda.HoraGeracao;
            Menu = agenda.Menu;
            NomeConfiguracao = agenda.NomeConfiguracao;
            // A stored configuration that can't be read as RelInventarioItensModel leaves the filter null.
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<RelInventarioItensModel>();
            }
            catch (Exception)
            {
                ParametrosFiltro = null;
            }
            Periodo = agenda.Periodo;
            Revenda = agenda.Revenda;
            Situacao = agenda.Situacao;
            TextoParaCorpoDaMensagem = agenda.CorpoMensagemTexto;
            UltimaGeracao = agenda.UltimaGeracao;
            Usuario = agenda.Usuario;
            Botao = agenda.Botao;
            Programa = agenda.Programa;
        }

        public RelInventarioItensModel ParametrosFiltro { get; set; }
        public string TextoParaCorpoDaMensagem { get; set; }
    }
}
