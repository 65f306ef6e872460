/*
 * Automatically builds a return invoice for an already issued sales invoice and runs it through
 * the invoicing pipeline. GerarNotaFiscalDevolucao reads the original invoice's contact and
 * department from FAT_MOVIMENTO_CAPA, derives an origin code and the transaction data, and then
 * imports the original invoice as a new entry note. Every later step (totalizing, recording
 * payment, consolidating, emitting) reads the entry note from the model returned by the import, so
 * the import must run first and the steps must keep their order. Failures in totalizing,
 * consolidating or emitting become BeltaroParametrosRequestInvalidos with a reason text for the
 * user.
 */
namespace MelveLin.Application.Faturamento.Devolucao
{
    using System;
    using System.Data;
    using System.Linq;

    using MelveLin.Application.Faturamento.Modulo;
    using MelveLin.DTO.Model;
    using MelveLin.DTO.Models.Atendimentos;
    using MelveLin.DTO.Models.Faturamento;
    using MelveLin.DTO.Models.Faturamento.Devolucao;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.Faturamento.Modulo;
    using MelveLin.Geral.Modulos;
    using MelveLin.Modulos.Faturamento;
    using MelveLin.Oficina.Modulo;
    using MelveLin.Oficina.Modulos;
    using MelveLin.Pecas.Modulos;
    using MelveLin.ExceptionManager;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;

    /// <summary>
    /// The devolucao nf venda modulo.
    /// </summary>
    public class DevolucaoNFVendaModulo : BaseModulo
    {
        /// <summary>
        /// The fat application movimento importar modulo.
        /// </summary>
        private readonly FatApplicationMovimentoImportarModulo fatApplicationMovimentoImportarModulo = new();

        /// <summary>
        /// Emission module held per instance and used only by EmiteNF when the parameters ask for
        /// the invoice to be printed.
        /// </summary>
        private readonly EmiteNotaModulo emiteNota = new();

        /// <summary>
        /// The gerar nota fiscal devolucao.
        /// </summary>
        /// <param name="request">
        /// The request.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GerarNotaFiscalDevolucao(GeraDevolucaoDadosNFModel request)
        {
            // Return parameters for this company, dealer, client and transaction type drive the
            // choice of transaction types, the payment condition and days, ICMS-retido import and
            // printing.
            var parametros = new FatDevolucaoVendaModulo().ObterFatDevolucaVendaDaRevenda(request.Empresa, request.Revenda, request.Cliente, request.TipoTransacao);
            // The contact stored on the original sales invoice selects the attendance record used
            // for the origin code and the transaction data below.
            var contato = this.ObterContatoNF(request);
            // Yields 32, 28 or 0 (see ObterCodigoOrigem), which later picks between the two pairs
            // of return transaction types.
            var codigoOrigem = this.ObterCodigoOrigem(request.Empresa, request.Revenda, contato);
            var dadosTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(request.Empresa, request.Revenda, contato, codigoOrigem);
            // The returned model carries NotaFiscalEntrada, which identifies the new return note
            // for every later step.
            var nota = this.ImportaNF(request, dadosTransacao, parametros, codigoOrigem);

            // Totalize must succeed before payment is recorded, because a totalizing error throws
            // and stops the flow here.
            this.Totaliza(nota, request, parametros);

            // Payment records are written before consolidation, using the note total that
            // totalizing has just produced.
            this.IncluiFormaPagamento(nota, request, dadosTransacao, parametros);

            // Consolida throws on failure, so emission below is only reached when consolidation
            // succeeded.
            var mensagem = this.Consolida(nota, request, parametros);
            // When ImprimeNf is 'S' the emission text is placed first, followed by a newline and
            // the consolidation message; a null entry-note contact is passed as 0.
            return parametros.ImprimeNf != 'S'
                ? mensagem
                : this.EmiteNF(request, nota.NotaFiscalEntrada.Contato.GetValueOrDefault()) + Environment.NewLine + mensagem;
        }

        /// <summary>
        /// Reads the contact of the original invoice, identified by company, dealer, number,
        /// series, transaction type and counter; the named parameters are bound from the request's
        /// properties of the same names.
        /// </summary>
        private long ObterContatoNF(GeraDevolucaoDadosNFModel request)
        {
            const string query = @"select FMC.CONTATO
                     from FAT_MOVIMENTO_CAPA FMC
                    where FMC.EMPRESA = :Empresa
                      and FMC.REVENDA = :Revenda
                      and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                      and FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                      and FMC.TIPO_TRANSACAO = :TipoTransacao
                      and FMC.CONTADOR = :Contador";
            return this.DbContext.ObterScalar<long>(query, request);
        }

        /// <summary>
        /// Same six-key lookup as ObterContatoNF, but applied to the new entry note to get its
        /// invoice total, which IncluiFormaPagamento uses as the payment value.
        /// </summary>
        private decimal ObterTotalNF(FatMovimentoCapaDadosModel request)
        {
            const string query = @"select FMC.TOT_NOTA_FISCAL
                     from FAT_MOVIMENTO_CAPA FMC
                    where FMC.EMPRESA = :Empresa
                      and FMC.REVENDA = :Revenda
                      and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                      and FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                      and FMC.TIPO_TRANSACAO = :TipoTransacao
                      and FMC.CONTADOR = :Contador";
            return this.DbContext.ObterScalar<decimal>(query, request);
        }

        /// <summary>
        /// Reads the original invoice's department, which the import stores as both department and
        /// department code.
        /// </summary>
        private int ObterDepartamentoNF(GeraDevolucaoDadosNFModel request)
        {
            const string query = @"select FMC.DEPARTAMENTO
                     from FAT_MOVIMENTO_CAPA FMC
                    where FMC.EMPRESA = :Empresa
                      and FMC.REVENDA = :Revenda
                      and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                      and FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                      and FMC.TIPO_TRANSACAO = :TipoTransacao
                      and FMC.CONTADOR = :Contador";
            return this.DbContext.ObterScalar<int>(query, request);
        }

        private int ObterCodigoOrigem(int empresa, int revenda, long contato)
        {
            // Maps the attendance origin for this contact to a numeric code: 'P' gives 32, 'O'
            // gives 28, any other origin gives 0.
            const string query = @"select CASE WHEN OA.ORIGEM = 'P' THEN 32
                                WHEN OA.ORIGEM = 'O' THEN 28
                                ELSE 0
                           END CodigoOrigem
                     from OFI_ATENDIMENTO OA
                    where OA.EMPRESA = :empresa
                      and OA.REVENDA = :revenda
                      and OA.CONTATO = :contato";
            return this.DbContext.ObterScalar<int>(query, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Picks one of four configured transaction types for the return note from the transfer
        /// subtype and the origin code.
        /// </summary>
        private string ObterTipoTransacao(FatDevolucaoVendaParametro parametros, TipoTransacaoModel dadosTransacao, int codigoOrigem)
        {
            // Subtype 'T' selects the transfer pair; example: 'T' with origin 32 gives
            // TipoTransacaoTransf, while 'T' with 28 or 0 gives TipoTransacaoTransfOfi.
            if (dadosTransacao.SubtipoTransacao.Equals('T'))
            {
                return codigoOrigem == 32 ? parametros.TipoTransacaoTransf : parametros.TipoTransacaoTransfOfi;
            }

            // Non-transfer case: origin 32 gives TipoTransacao, and both 28 and 0 fall to
            // TipoTransacaoOfi.
            return codigoOrigem == 32 ? parametros.TipoTransacao : parametros.TipoTransacaoOfi;
        }

        private FatApplicationMovimentoImportarModel ImportaNF(GeraDevolucaoDadosNFModel request, TipoTransacaoModel dadosTransacao, FatDevolucaoVendaParametro parametros, int codigoOrigem)
        {
            // This type is for the new entry note; the original invoice keeps
            // request.TipoTransacao in the objects below.
            var tipoTransacao = this.ObterTipoTransacao(parametros, dadosTransacao, codigoOrigem);

            int departamento = this.ObterDepartamentoNF(request);

            // Key of the original sales invoice that the import reads from.
            var notaFiscalImportacao = new FatMovimentoCapaBaseModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                NumeroNotaFiscal = request.NumeroNotaFiscal,
                SerieNotaFiscal = request.SerieNotaFiscal,
                TipoTransacao = request.TipoTransacao,
                Contador = request.Contador
            };

            // Transfer data for the import, marked as a return; the ICMS-retido flag comes true
            // only when the parameter is exactly 'S'.
            var ntTransf = new NotaTransfModel
            {
                Empresa = request.Empresa,
                CodRevenda = request.Revenda,
                Devolucao = true,
                SubTipoTransacao = dadosTransacao.SubtipoTransacao,
                ChkImportarIcmsRetido = parametros.ImportarIcmsRetido == 'S',
                Transacoes = request.TipoTransacao,
                NroNota = request.NumeroNotaFiscal,
                SerieNota = request.SerieNotaFiscal,
                DataSaiNF = request.DtaEntradaSaida,
                Departamento = departamento,
                CodDepto = departamento,
                CodCliente = request.Cliente,
                NotaFiscalImportacao = notaFiscalImportacao
            };

            // The entry note starts with number 0 and an empty series and only the chosen
            // transaction type; later steps read the note from the import's returned model, not
            // from this object.
            var notaFiscalEntrada = new FatMovimentoCapaDadosModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                NumeroNotaFiscal = 0,
                SerieNotaFiscal = string.Empty,
                TipoTransacao = tipoTransacao
            };

            // Import request for a simplified return limited to the items in request.Itens, with
            // import confirmation answered 'N' and printing taken from ImprimeNf.
            var importacaoNota = new FatApplicationMovimentoImportarModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                ChkNFRefNotaCancel = true,
                NtTransf = ntTransf,
                RealizarDevolucaoComNfServico = 'S',
                ConfirmaImportacaoNf = 'N',
                ImprimeNota = parametros.ImprimeNf == 'S',
                ModuloFabrica = false,
                CodigoDepartamento = departamento,
                PvEhNotaDevolucao = true,
                PvNotaImportada = false,
                NotaDevolvida = false,
                PvfatOperacaoOri = request.FatOperacao,
                Fonte = string.Empty,
                Fornecedor = 0,
                NfImpEhOs = false,
                NotaFiscalEntrada = notaFiscalEntrada,
                DevolucaoSimplificada = true,
                ItensDevolucaoSimplificada = request.Itens
            };

            return this.fatApplicationMovimentoImportarModulo.ImportaNFTransferencia(importacaoNota);
        }

        /// <summary>
        /// Totalizes the new entry note and throws when the totalizing routine reports a process
        /// error.
        /// </summary>
        private void Totaliza(FatApplicationMovimentoImportarModel nota, GeraDevolucaoDadosNFModel request, FatDevolucaoVendaParametro parametros)
        {
            // Identifies the entry note by the keys returned from the import.
            var notaFiscal = new FatMovimentoCapaBaseModel
            {
                Empresa = nota.NotaFiscalEntrada.Empresa,
                Revenda = nota.NotaFiscalEntrada.Revenda,
                NumeroNotaFiscal = nota.NotaFiscalEntrada.NumeroNotaFiscal,
                SerieNotaFiscal = nota.NotaFiscalEntrada.SerieNotaFiscal,
                TipoTransacao = nota.NotaFiscalEntrada.TipoTransacao,
                Contador = nota.NotaFiscalEntrada.Contador
            };

            // Answers to the totalizing questions: substitution-tax apportionment 'N' and print
            // answer passed through from ImprimeNf.
            var perguntasValidacao = new ValidaTotalizaRequest
            {
                Empresa = nota.NotaFiscalEntrada.Empresa,
                Revenda = nota.NotaFiscalEntrada.Revenda,
                Usuario = request.Usuario,
                Contato = nota.NotaFiscalEntrada.Contador,
                PerguntaRateioPecasSubstTribut = "N",
                PerguntaImprimirNota = parametros.ImprimeNf,
                TipoIndustrializacao = 'N'
            };

            var totaliza = new TotalizaRequest
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                IdentificaNotaEntrada = notaFiscal,
                ModuloFabrica = false,
                RgpTipoDesconto = 'I',
                PerguntasValidacao = perguntasValidacao,
                ImprimirNota = parametros.ImprimeNf == 'S'
            };

            // On error the message lists every confirmation text joined by ", "; for texts "A" and
            // "B" the reason reads "Mensagem - A, B", and a null list adds nothing after the dash.
            var result = new FatApplicationMovimentoCapaModulo(null).ExecuteTotalizaCgi(totaliza);
            if (result.ErroProcesso)
            {
                var textoP = result.ListBeltaroDialogConfirmation?.Select(x => x.TextoDeConfirmacao) ?? Enumerable.Empty<string>();
                var textoAConcatenar = string.Join(", ", textoP);
                throw new BeltaroParametrosRequestInvalidos($"Totaliza - Devolução automática de NF-Venda não pode ser finalizada, continue o processo pela entrade de Nota Fiscal, nota [{nota.NotaFiscalEntrada.NumeroNotaFiscal}]. Motivo [{result.Mensagem} - {textoAConcatenar}]");
            }
        }

        /// <summary>
        /// Records payment for the return: an attendance record, one payment-form row and one
        /// operation-condition row, all carrying the full note total.
        /// </summary>
        private void IncluiFormaPagamento(FatApplicationMovimentoImportarModel nota, GeraDevolucaoDadosNFModel request, TipoTransacaoModel dadosTransacao, FatDevolucaoVendaParametro parametros)
        {
            // For subtype 'T' the transfer condition is used, falling back to the regular
            // condition when it is null; the transfer day count has no such fallback.
            var condicaoPagamento = dadosTransacao.SubtipoTransacao.Equals('T') ? parametros.CondicaoPagamentoTransf ?? parametros.CondicaoPagamento : parametros.CondicaoPagamento;
            int? nroDiasPagamento = dadosTransacao.SubtipoTransacao.Equals('T') ? parametros.NroDiasPagamentoTransf : parametros.NroDiasPagamento;
            // The total is read from the database, so it reflects the values written by the
            // preceding totalizing step.
            var valTotalNotaFiscal = this.ObterTotalNF(nota.NotaFiscalEntrada);

            // These start null; clienteTitulo is never assigned, while banco and caixa are filled
            // depending on the payment type.
            int? clienteTitulo = null;
            int? banco = null;
            int? caixa = null;

            var tipoPagamento = new FatCondicaoPagamento().ObterTipoPagamento(request.Empresa, condicaoPagamento);

            // Payment types 'D' and 'C' attach the user's cash register.
            if (tipoPagamento is 'D' or 'C')
            {
                caixa = new GerUsuarioRevendaModulo().RetornaCaixaUsuario(request.Empresa, request.Revenda, request.Usuario);
            }

            // Payment types 'N' and 'F' attach the default bank for the condition; any other type
            // leaves both bank and register null.
            if (tipoPagamento is 'N' or 'F')
            {
                banco = new FatRefCondicaoBancoModulo().AchaBancoPadrao(request.Empresa, request.Empresa, condicaoPagamento);
            }

            // Creates an attendance record for the entry note's contact as counter-parts origin in
            // the notes-generated state, scheduled for today.
            var ofiAtendimentoModulo = new OfiAtendimentoModulo();
            ofiAtendimentoModulo.InserirOfiAtendimento(new OfiAtendimento
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = nota.NotaFiscalEntrada.Contato.GetValueOrDefault(),
                Origem = OfiAtendimentoBase.CodigoPecasBalcao,
                Situacao = (int)AtendimentoBalcaoModuloBase.SituacaoOrigemPecasOficina.NotasGeradas,
                ClienteEmissaoNf = nota.NotaFiscalEntrada.Cliente,
                ClienteFaturamento = nota.NotaFiscalEntrada.Cliente,
                DtaAgendamento = DateTime.Now.Date,
                Usuario = request.Usuario,
                BrirazoSolicitacao = 1
            });

            var formaPagamento = new OfiFormaPagamentoModulo();
            // A single installment covers 100% of the total; example: 30 days falls due today plus
            // 30, and null days gives 0 days, due today.
            formaPagamento.CriaRegistroOfiFormaPagamento(new OfiFormaPagamentoModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = nota.NotaFiscalEntrada.Contato.GetValueOrDefault(),
                Contador = 1,
                Condicao = condicaoPagamento,
                NroDias = nroDiasPagamento.GetValueOrDefault(),
                DataVencimento = DateTime.Now.AddDays(nroDiasPagamento.GetValueOrDefault()).Date,
                Valor = valTotalNotaFiscal,
                Percentual = 100D,
                ClienteTitulo = clienteTitulo,
                Ordem = 1,
                Origem = 'P',
                NroPac = string.Empty,
            });

            var operacaoCondicaoModulo = new FatOperacaoCondicaoModulo();
            // Links the entry note's operation to the same condition and total, with the bank or
            // register chosen above.
            operacaoCondicaoModulo.CriaRegistroFatOperacaoCondicao(new FatOperacaoCondicaoModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Operacao = nota.NotaFiscalEntrada.Fatoperacao.GetValueOrDefault(),
                Condicao = condicaoPagamento,
                Contador = 1,
                ValOperacaoCondicao = valTotalNotaFiscal,
                Banco = banco,
                SiglaIdentificadora = string.Empty,
                ClienteTitulo = clienteTitulo,
                Caixa = caixa
            });
        }

        /// <summary>
        /// Consolidates the entry note and returns the resulting message, throwing when
        /// consolidation fails.
        /// </summary>
        private string Consolida(FatApplicationMovimentoImportarModel nota, GeraDevolucaoDadosNFModel request, FatDevolucaoVendaParametro parametros)
        {
            var notaFiscal = new FatMovimentoCapaBaseModel
            {
                Empresa = nota.NotaFiscalEntrada.Empresa,
                Revenda = nota.NotaFiscalEntrada.Revenda,
                NumeroNotaFiscal = nota.NotaFiscalEntrada.NumeroNotaFiscal,
                SerieNotaFiscal = nota.NotaFiscalEntrada.SerieNotaFiscal,
                TipoTransacao = nota.NotaFiscalEntrada.TipoTransacao,
                Contador = nota.NotaFiscalEntrada.Contador
            };

            var perguntasValidacao = new ValidaTotalizaRequest
            {
                Empresa = nota.NotaFiscalEntrada.Empresa,
                Revenda = nota.NotaFiscalEntrada.Revenda,
                Usuario = request.Usuario,
                Contato = nota.NotaFiscalEntrada.Contador,
                PerguntaRateioPecasSubstTribut = "N",
                RespostaImprimirNF = parametros.ImprimeNf,
                TipoIndustrializacao = 'N'
            };

            // Confirmation prompts (different NF-e key, items without NCM, retained ICMS values)
            // are answered 'S' in advance, since the flow runs unattended.
            var consolida = new MelveLin.DTO.Models.Faturamento.ConsolidaRequest
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                IdentificaNotaEntrada = notaFiscal,
                PerguntasValidacao = perguntasValidacao,
                RespostaChaveNFeDiferente = 'S',
                RespostaItensSemNCM = 'S',
                RespostaUsarEstesVlrsICMSRet = 'S',
                NrContato = nota.NotaFiscalEntrada.Contato,
                RgpTipoDesconto = 'I',
                MargemLucro = 0,
                TotMercadoriaDevolvida = 0,
                AliqICMSDiferRev = 0,
                ScaLocalOperacao = "",
                Devolucao = true,
                Caixa = new GerUsuarioRevendaModulo().RetornaCaixaUsuario(request.Empresa, request.Revenda, request.Usuario).GetValueOrDefault(0).ToString(),
                NotaImportada = true,
                ImprimirNota = parametros.ImprimeNf == 'S',
                NotaDevolvida = default,
            };

            // Result fields used below are Mensagem, ListBeltaroDialogConfirmation, ErroProcesso
            // and Status.
            var result = new FatApplicationMovimentoCapaModulo(null).ExecuteConsolidaCgi(consolida);

            var mensagem = result.Mensagem;

            // Appends confirmation texts, newline-separated, except any that contain "itens
            // enviados ao frente de caixa" in any letter case (both sides are upper-cased); the
            // first text is joined directly onto Mensagem with no separator.
            if (result.ListBeltaroDialogConfirmation.IsAny())
            {
                mensagem += string.Join(Environment.NewLine, result.ListBeltaroDialogConfirmation.Where(x => !x.TextoDeConfirmacao.ToUpper().Contains("itens enviados ao frente de caixa".ToUpper())).Select(x => x.TextoDeConfirmacao));
            }

            // Status 9 is treated as failure, like ErroProcesso, and the thrown reason includes
            // the appended confirmation texts.
            if (result.ErroProcesso || result.Status == 9)
            {
                throw new BeltaroParametrosRequestInvalidos($"Consolida - Devolução automática de NF-Venda não pode ser finalizada, continue o processo pela entrade de Nota Fiscal, nota [{nota.NotaFiscalEntrada.NumeroNotaFiscal}]. Motivo [{mensagem}]");
            }

            return mensagem;
        }

        /// <summary>
        /// Emits the printed invoice for the contact and returns a line describing the first
        /// emitted note, or an empty string when none comes back.
        /// </summary>
        private string EmiteNF(GeraDevolucaoDadosNFModel request, long contato)
        {
            var retorno = string.Empty;

            try
            {
                var emiteNotaFrenteCaixaModel = new EmiteNotaFrenteCaixaModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Usuario = request.Usuario,
                    Contato = contato,
                    DataProcessamento = DateTime.Now.Date,
                    HabilitaMonitor = "N",
                    EmiteClienteSemEmail = "S",
                    Marca = GerRevendaModulo.BuscaGerRevenda(request.Empresa, request.Revenda, "MARCA"),
                };

                // Example: status 9 throws BeltaroException with code 412, which the catch below
                // turns into BeltaroParametrosRequestInvalidos naming the contact.
                var result = this.emiteNota.EmiteNotaFiscal(emiteNotaFrenteCaixaModel);

                if (result.status == 9)
                {
                    throw new BeltaroException(result.mensagem, result.processamento, null, 412, string.Empty, null);
                }

                // Only the first returned note is reported, even when several are emitted.
                var emissao = result.notas.FirstOrDefault();

                if (emissao != null)
                {
                    retorno = $"Nota fiscal de devolução de Venda emitida - Nro.[{emissao.numero}] Série[{emissao.serie}] Transação[{emissao.tipotransacao}]";
                }
            }
            catch (BeltaroException e)
            {
                // Status codes other than 500 are rewrapped with guidance to continue at the cash
                // front; code 500 is rethrown unchanged.
                if (e.GetStatusCode() != 500)
                {
                    throw new BeltaroParametrosRequestInvalidos($"Devolução automática de NF-Venda não pode ser finalizada, continue o processo pelo frente de caixa, contato [{contato}]. Motivo [{e.Message}]");
                }

                throw;
            }

            return retorno;
        }
    }
}
