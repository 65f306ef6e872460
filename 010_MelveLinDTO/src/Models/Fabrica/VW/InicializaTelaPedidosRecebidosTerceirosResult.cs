/*
 * Presets a DataInicial to DataFinal range and uses flags and two message strings to tell a caller
 * whether to close the screen, disable its buttons or enable record selection.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class InicializaTelaPedidosRecebidosTerceirosResult
    {
        public DateTime DataInicial { get; set; }

        public DateTime DataFinal { get; set; }

        public bool FecharTela { get; set; }

        public string Mensagem { get; set; }

        public bool DesbilitarBotoesTela { get; set; }

        public string MensagemLog { get; set; }

        public bool HabilitaSelRegistroEmpresaRevenda { get; set; }
    }
}
