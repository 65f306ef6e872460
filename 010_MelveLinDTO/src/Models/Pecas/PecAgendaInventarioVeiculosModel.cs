using System;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// A stored schedule of the vehicle inventory report, with its filter read from the schedule's
    /// configuration (PecAgendaInventarioVeiculosModulo).
    /// </summary>
    public class PecAgendaInventarioVeiculosModel : GerAgendamentoBaseModel
    {
        public PecAgendaInventarioVeiculosModel() { }

        /// <summary>
        /// Copies the stored schedule field by field; the message body is CorpoMensagemTexto there and
        /// the filter is the schedule's configuration (null when it can't be read).
        /// </summary>
        public PecAgendaInventarioVeiculosModel(GerAgendamentoModel agenda)
        {
            Contador = agenda.Contador;
            CorpoNoAssunto = agenda.CorpoNoAssunto;
            DiaGeracao = agenda.DiaGeracao;
            Diretorio = agenda.Diretorio;
            EmailDestino = agenda.EmailDestino;
            Empresa = agenda.Empresa;
            Frequencia = agenda.Frequencia;
            HoraGeracao = agenda.HoraGeracao;
            Menu = agenda.Menu;
            NomeConfiguracao = agenda.NomeConfiguracao;
            try
            {
                ParametrosFiltro = agenda.GetConfiguracaoJson<PecParametrosInventarioVeiculos>();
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

        public string TextoParaCorpoDaMensagem { get; set; }
        public PecParametrosInventarioVeiculos ParametrosFiltro { get; set; }
    }
}
