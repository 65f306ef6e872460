/*
 * Looks up an NF-e by its access key. The key is required, and the company and dealer's NF-e
 * service is checked first. The result carries the service's status and reason and the time of the
 * query. Invoice data and button permissions are added only for a matching processed entry.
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
        public ConsultaNfeResult ConsultaNfe(ConsultaNfeRequest request)
        {
            if (string.IsNullOrEmpty(request.NfeChaveAcesso))
            {
                throw new BeltaroException("Informe a Chave de Acesso Nota Fiscal Eletrônica");
            }

            var result = new ConsultaNfeResult();
            string Motivo = "";
            string Status = "";

            // The check fills Motivo and Status through ref. On failure they go into the exception
            // message; otherwise they go into the result.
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
                // A null Cancelar passes this test. Data is filled only when Tipo is also 'E' and
                // DtaProcessamento is set.
                if (((int?)dadosNota.Cancelar) != 69)
                {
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

                            // One permission check for the request's user enables or disables all
                            // three buttons together.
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
