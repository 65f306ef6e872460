using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using System;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Seguranca;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Queries electronic invoices by access key and prepares the screen for the recipient's
    /// acknowledgement events.
    /// </summary>
    public class ConsultaNfeModulo
    {
        /// <summary>
        /// Maps tipo 0, 1 or 2 to the matching event code and text; any other value leaves both
        /// empty, yet still passes validation.
        /// </summary>
        public TelaEventoModel CienciaNFe(CienciaNfeRequest request, int tipo)
        {
            var Result = new TelaEventoModel();

            string TipoEvento = "";
            string DescricaoEvento = "";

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

            // Validation runs after the event is chosen, and the first missing field stops the
            // call with a message naming that field.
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

            // Only the "operation not performed" event (tipo 2) asks for a justification.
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
            // The supplier data is copied into the customer fields, because for an incoming
            // invoice the other party is the supplier.
            Result.Cliente = request.Fornecedor;
            Result.NomeCliente = request.NomeFornecedor;
            Result.TipoEvento = TipoEvento;
            Result.DescricaoEvento = DescricaoEvento;
            Result.NomeTelaEvento = "Eventos de uma NF-e " + DescricaoEvento;

            // Always starts at sequence 1; this method does not count earlier events.
            Result.Sequencia = 1;

            return Result;
        }

        /// <summary>
        /// Checks the tax authority service first, then loads the invoice; the event buttons stay
        /// disabled unless every condition below holds.
        /// </summary>
        public ConsultaNfeResult ConsultaNfe(ConsultaNfeRequest request)
        {
            if (string.IsNullOrEmpty(request.NfeChaveAcesso))
            {
                throw new BeltaroException("Informe a Chave de Acesso Nota Fiscal Eletrônica");
            }

            var result = new ConsultaNfeResult();
            string Motivo = "";
            string Status = "";

            // A failed service check stops here, and the status and motive come back in the error
            // text.
            if (!new FuncoesGeraisBDModulo().VerificaServidoNFeCNP(request.Empresa, request.Revenda, ref Motivo, ref Status))
            {
                throw new BeltaroException($"Nota Fiscal Eletrônica não pôde ser gerada!\r\nMotivo [{Status}] - [{Motivo}] ");
            }

            var dataProcess = DateTime.Now;

            result.Status = Status;
            result.Motivo = Motivo;
            result.DataProcessamento = dataProcess;

            var modelo = new FatMovimentoCapaModulo();

            var dadosNota = modelo.ConsultaNotaChaveNfe(request.Empresa, request.Revenda, request.NfeChaveAcesso);
            if (dadosNota != null)
            {
                // A Cancelar value of 69 skips the invoice, so it gets no data and no event
                // buttons; the nullable cast lets a null pass this check.
                if (((int?)dadosNota.Cancelar) != 69)
                {
                    // Only type 'E' invoices that have a processing date are filled in; all others
                    // return just the status, motive and date.
                    if (dadosNota.Tipo == 'E')
                    {
                        if (dadosNota.DtaProcessamento != null)
                        {
                            result.NumeroNotaFiscal = dadosNota.NumeroNotaFiscal;
                            result.SerieNotaFiscal = dadosNota.SerieNotaFiscal;
                            result.TipoTransacao = dadosNota.TipoTransacao;
                            result.Contador = dadosNota.Contador;
                            result.Fornecedor = dadosNota.Cliente;
                            result.NomeFornecedor = dadosNota.Nome;

                            // One permission enables all three event buttons together.
                            var perm = new FuncoesGerais().PermissaoFuncao(request.Usuario, 427);

                            result.BtnCienciaNFeEnabled = perm;
                            result.BtnDesconheceNFeEnabled = perm;
                            result.BtnOperNaoRealizadaEnabled = perm; 
                        }
                    }
                }
            }

            return result;
        }
    }
}
