/*
 * Prepares the event screen model for recording a recipient's response to an electronic invoice.
 * CienciaNFe maps the response type to an event code and description and checks that the request
 * carries every required invoice identifier. It then copies those identifiers into a new
 * TelaEventoModel; nothing is sent or stored here.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using System;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Seguranca;

namespace MelveLin.Faturamento.Modulo
{
    public partial class ConsultaNfeModulo
    {
        public TelaEventoModel CienciaNFe(CienciaNfeRequest request, int tipo)
        {
            var Result = new TelaEventoModel();

            string TipoEvento = "";
            string DescricaoEvento = "";

            // Only 0, 1 and 2 are mapped; any other tipo leaves both strings empty and still
            // passes validation, giving NomeTelaEvento "Eventos de uma NF-e " and an empty
            // TipoEvento.
            switch (tipo)
            {
                case 0:
                    TipoEvento = "210210";
                    DescricaoEvento = "Ciencia da Operacao registrada";
                    break;
                case 1:
                    TipoEvento = "210220";
                    DescricaoEvento = "Desconhecimento da Operacao registrada";
                    break;
                case 2:
                    TipoEvento = "210240";
                    DescricaoEvento = "Operacao não Realizada registrada";
                    break;
            }

            // The checks run in order and the first missing field throws, so a request missing
            // both the access key and the series reports only the access key.
            if (string.IsNullOrEmpty(request.NfeChaveAcesso))
            {
                throw new BeltaroException($"Para Confirmar a Operação NF-e junto ao SEFAZ, é preciso ter informado o campo [{"Chave de Acesso Nota Fiscal Eletrônica"}].");
            }

            if (!request.NumeroNotaFiscal.HasValue)
            {
                throw new BeltaroException($"Para Confirmar a Operação NF-e junto ao SEFAZ, é preciso ter informado o campo [{"Número Nota Fiscal"}].");
            }

            if (string.IsNullOrEmpty(request.SerieNotaFiscal))
            {
                throw new BeltaroException($"Para Confirmar a Operação NF-e junto ao SEFAZ, é preciso ter informado o campo [{"Série"}].");
            }

            if (!request.Contador.HasValue)
            {
                throw new BeltaroException($"Para Confirmar a Operação NF-e junto ao SEFAZ, é preciso ter informado o campo [{"Contador"}].");
            }

            if (string.IsNullOrEmpty(request.TipoTransacao))
            {
                throw new BeltaroException($"Para Confirmar a Operação NF-e junto ao SEFAZ, é preciso ter informado o campo [{"Tipo de Transsação"}].");
            }

            // The justification field is shown only for tipo 2, the operation-not-performed event.
            if (tipo == 2)
            {
                Result.JustificativaNaoRealizadoVisible = true;
            }
            else
            {
                Result.JustificativaNaoRealizadoVisible = false;
            }

            Result.NumeroNotaFiscal = request.NumeroNotaFiscal;
            Result.SerieNotaFiscal = request.SerieNotaFiscal;
            Result.TipoTransacao = request.TipoTransacao;
            Result.Contador = request.Contador;
            Result.NfeChaveAcesso = request.NfeChaveAcesso;
            // The supplier's code and name fill the model's client fields.
            Result.Cliente = request.Fornecedor;
            Result.NomeCliente = request.NomeFornecedor;
            Result.TipoEvento = TipoEvento;
            Result.DescricaoEvento = DescricaoEvento;
            Result.NomeTelaEvento = "Eventos de uma NF-e " + DescricaoEvento;

            // Always starts at 1; CienciaNFe reads no earlier sequence.
            Result.Sequencia = 1;

            return Result;
        }
    }
}
