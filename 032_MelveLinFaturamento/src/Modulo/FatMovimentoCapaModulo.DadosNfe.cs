/*
 * Reads and updates invoice header rows in FAT_MOVIMENTO_CAPA through the shared DbContext, mostly
 * keyed by empresa, revenda, note number, series, transaction type and contador. Read methods
 * validate the key, then map selected columns onto response models by alias. Other methods write
 * status, PIS/COFINS bases and total quantity. A DANFE file flow is split in two:
 * ValidaAlterarArqDanfe asks the caller for confirmation, and IncluiAlteraArqDanfe writes the file
 * under the revenda's image directory and records its name. Remaining methods look up notes by
 * NF-e access key, fill a fixed event-screen result without touching the database, and list stock
 * items found in finished entry notes.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        /// <summary>
        /// Returns client, imported-product flag, access key, operation and integration flag of one
        /// header identified by its full six-part key; pFiltro is passed straight as the parameter
        /// object, so its property names must match the :Empresa, :Revenda, :NumeroNotaFiscal,
        /// :SerieNotaFiscal, :TipoTransacao and :Contador placeholders.
        /// </summary>
        public ObterDadosNfeResponseModel ObterDadosNFE(FatMovimentoCapaBaseModel pFiltro)
        {
            // ValidationParameter covers only the four numeric key parts; the two string parts are
            // checked by hand below, each failing with status 412.
            ValidationParameter(new ValidationParameterFatMovimentoCapaRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                Contador = pFiltro.Contador
            });

            // IsNullOrWhiteSpace treats "", "  " and null alike as missing.
            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
            {
                throw new BeltaroException(strTipoTransacao, stackTrace: null, statusCode: 412);
            }
            
            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
            {
                throw new BeltaroException(strSerieNotaFiscal, stackTrace: null, statusCode: 412);
            }

            // Column aliases must equal the response model property names, because mapping from
            // row to object is done by name.
            var query = @"SELECT CLIENTE Cliente
	                            ,NOTA_PRODUTO_IMPORTADO NotaProdutoImportado
	                            ,NFE_CHAVE_ACESSO NfeChaveAcesso
	                            ,FATOPERACAO FatOperacao
	                            ,NF_INTEGRACAO_EL NfIntegracaoEl
                            FROM FAT_MOVIMENTO_CAPA
                            WHERE EMPRESA = :Empresa
	                            AND REVENDA = :Revenda
	                            AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
	                            AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
	                            AND TIPO_TRANSACAO = :TipoTransacao
	                            AND CONTADOR = :Contador";
            return DbContext.Obter<ObterDadosNfeResponseModel>(query, pFiltro);
        }

        /// <summary>
        /// Looks for the adjustment/reversal note that points back at the given note: the filter
        /// values are the referenced note's key, matched against the NF_REFERENCIAL_* columns, and
        /// only finalized rows (STATUS 'F') flagged NF_AJUSTE_ESTORNO = 'S' qualify.
        /// </summary>
        public ObterImportaNotaAjusteEstornoResponseModel ObterImportaNotaAjusteEstorno(FatMovimentoCapaBaseModel pFiltro)
        {
            ValidationParameter(new ValidationParameterFatMovimentoCapaRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                Contador = pFiltro.Contador
            });

            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
            {
                throw new BeltaroException(strTipoTransacao, stackTrace: null, statusCode: 412);
            }

            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
            {
                throw new BeltaroException(strSerieNotaFiscal, stackTrace: null, statusCode: 412);
            }

            // The returned number, series and type belong to the referencing note, not to the one
            // in pFiltro.
            var query = @"SELECT NUMERO_NOTA_FISCAL NumeroNotaFiscal
	                                ,SERIE_NOTA_FISCAL SerieNotaFiscal
	                                ,TIPO_TRANSACAO TipoTransacao
	                                ,DTA_ENTRADA_SAIDA DtaEntradaSaida
                                FROM FAT_MOVIMENTO_CAPA
                                WHERE EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND NF_REFERENCIAL_NOTA = :NumeroNotaFiscal
	                                AND NF_REFERENCIAL_SERIE = :SerieNotaFiscal
	                                AND NF_REFERENCIAL_TRANSACAO = :TipoTransacao
	                                AND NF_REFERENCIAL_CONTADOR = :Contador
	                                AND NF_AJUSTE_ESTORNO = 'S'
	                                AND STATUS = 'F'";
            return DbContext.Obter<ObterImportaNotaAjusteEstornoResponseModel>(query, pFiltro);
        }

        /// <summary>
        /// Same back-reference lookup as ObterImportaNotaAjusteEstorno but without the adjustment
        /// flag, returning the referencing note's values, tax bases and totals for import.
        /// </summary>
        public ObterNotaImportaResponseModel ObterNotaImporta(FatMovimentoCapaBaseModel pFiltro)
        {
            ValidationParameter(new ValidationParameterFatMovimentoCapaRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                Contador = pFiltro.Contador
            });

            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
            {
                throw new BeltaroException(strTipoTransacao, stackTrace: null, statusCode: 412);
            }

            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
            {
                throw new BeltaroException(strSerieNotaFiscal, stackTrace: null, statusCode: 412);
            }

            // Aliases are mapped by name onto ObterNotaImportaResponseModel, so an alias must be
            // changed together with the model property it feeds, spelling included.
            var query = @"SELECT VALDESCONTO ValDesconto
	                                ,DEPARTAMENTO Departamento
	                                ,CLIENTE Cliente
	                                ,NUMERO_NOTA_FISCAL NumeroNotaFiscal
	                                ,SERIE_NOTA_FISCAL SerieNotaFiscal
                                    ,DTA_ENTRADA_SAIDA DtaEntradaSaida
                                    ,DTA_DOCUMENTO DtaDocumento
                                    ,TOT_MERCADORIA TotMercadoria
                                    ,MODALIDADE Modalidade
                                    ,VIA_TRANSPORTE ViaTransporte
                                    ,FATOPERACAO FatOperacao
                                    ,FONTE Fonte
                                    ,NFE_CHAVE_ACESSO NfeChaveAcesso
                                    ,VAL_BASE_IPI ValBaseIpi
                                    ,TOT_IPI TotIPI
                                    ,VAL_BASE_ICMS ValbaseIcms
                                    ,VAL_ISENTO ValIsento
                                    ,VAL_OUTROS_ICMS ValOutrosIcms
                                    ,VALDESCONTO_MO ValdescontoMO
                                    ,VAL_BASE_ISS ValBaseIss
                                    ,VAL_ISS ValIss
                                    ,VAL_FRETE ValFrete
                                    ,VAL_SEGURO ValSeguro
                                    ,VAL_FRETE_PF ValFrentePf
                                    ,VAL_ICMS_FRETE_PF ValIcmsFretePf
                                    ,VAL_BASE_ICM_RETIDO ValBaseIcmRetiro
                                    ,VAL_ICMS_RETIDO ValIcmsRetiro
                                    ,FATURA Fatura
                                    ,VAL_ICMS_OPER_PROPRIA ValIcmsOperPropria
                                    ,TOT_CUSTO_MEDIO_SEM_ICMSRET TotCustoMedioSemIcmsRet
                                    ,DIFERENCA_ICMS_REDUZIDO DiferencaIcmsReduzido
                                    ,VAL_ICMS ValIcms
                                    ,SOMA_ICMS_RETIDO SomaIcmsRetido
                                    ,SOMA_PIS_COFINS SomaPisCofins
                                    ,NOTA_REFERENTE_CUPOM NotaReferenteCupom
                                    ,NUMERO_CUPOM NumeroCupom
                                    ,VAL_CUPOM ValCupom
                                    ,CALCULAR_IPI CalucularIpi
                                    ,SOMA_IPI_BASE_ICMS SomaIpiBaseIcms
                                    ,SOMA_ICMRET_CUSTO SomaIcmretCusto
                                    ,BASE_ICMS_AUX_OUTROS BaseIcmsAuxOutros
                                    ,VALOR_ICMS_AUX_OUTROS ValorIcmsAuxOutros
                                    ,EMPRESA_ORIGEM EmpresaOrigem
                                    ,REVENDA_ORIGEM RevendaOrigem
                                FROM FAT_MOVIMENTO_CAPA
                                WHERE EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND NF_REFERENCIAL_NOTA = :NumeroNotaFiscal
	                                AND NF_REFERENCIAL_SERIE = :SerieNotaFiscal
	                                AND NF_REFERENCIAL_TRANSACAO = :TipoTransacao
	                                AND NF_REFERENCIAL_CONTADOR = :Contador
	                                AND STATUS = 'F'";

            return DbContext.Obter<ObterNotaImportaResponseModel>(query, pFiltro);
        }

        /// <summary>
        /// Marks a header as finalized (STATUS 'F') and reports the outcome as a message instead of
        /// throwing when nothing matched; an optional transaction lets the caller group it with
        /// other writes.
        /// </summary>
        public string AlterarStatus(AlterarStatusRequestModel pFiltro, System.Data.IDbTransaction transaction = null)
        {
            // Contador is neither validated here nor part of the WHERE clause, so every row
            // sharing empresa, revenda, type, number and series is updated.
            ValidationParameter(new ValidationParameterFatMovimentoCapaRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal
                
            });

            if (string.IsNullOrWhiteSpace(pFiltro.TipoTransacao))
            {
                throw new BeltaroException(strTipoTransacao, stackTrace: null, statusCode: 412);
            }

            if (string.IsNullOrWhiteSpace(pFiltro.SerieNotaFiscal))
            {
                throw new BeltaroException(strSerieNotaFiscal, stackTrace: null, statusCode: 412);
            }

            string query = @"UPDATE FAT_MOVIMENTO_CAPA
                                SET STATUS = 'F'
                                WHERE EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND TIPO_TRANSACAO = :TipoTransacao
	                                AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
	                                AND SERIE_NOTA_FISCAL = :SerieNotaFiscal";

            // Zero or a negative count from ExecuteCommand gives the "nothing changed" message;
            // any positive count, even more than one row, gives the success message.
            if (DbContext.ExecuteCommand(query, pFiltro, transaction) <= 0)
            {
                return "Nenhum registro foi alterado.";
            }

            return "Registro alterado com sucesso.";
        }


        /// <summary>
        /// Writes the PIS and COFINS base totals into one header and returns the count produced by
        /// DbContext.Execute; no argument is checked first, so a key with no match simply yields
        /// that count for zero rows.
        /// </summary>
        public int AtualizarBasesDoPisCofinsCapaNota(int empresa, int revenda, string tipoTransacao, int contador, long numeroNF, string serieNF, decimal totalBasePis, decimal totalBaseCofins, DbTransaction transaction = null)
        {
            try
            {
                string query = @"UPDATE
	                        FAT_MOVIMENTO_CAPA
                        SET
	                        VAL_BASE_PIS = :totalBasePis,
	                        VAL_BASE_COFINS = :totalBaseCofins
                        WHERE EMPRESA = :empresa
	                      AND REVENDA = :revenda
	                      AND TIPO_TRANSACAO = :tipoTransacao
	                      AND CONTADOR = :contador
	                      AND NUMERO_NOTA_FISCAL = :numeroNF
	                      AND SERIE_NOTA_FISCAL = :serieNF";

                // An anonymous object supplies the parameters; its member names must match the
                // lowercase placeholders in the query.
                return DbContext.Execute(query, new
                {
                    totalBasePis = totalBasePis,
                    totalBaseCofins = totalBaseCofins,
                    empresa = empresa,
                    revenda = revenda,
                    tipoTransacao = tipoTransacao,
                    contador = contador,
                    numeroNF = numeroNF,
                    serieNF = serieNF,
                }, transaction);
            }
            catch (Exception e)
            {
                // Any failure is rethrown as status 500 whose text keeps only the original
                // exception's message, appended after a line break.
                throw new BeltaroException("Erro ao atualizar FAT_MOVIMENTO_CAPA em PIS e COFINS.\n " + e.Message, statusCode: 500);
            }
        }

        
        /// <summary>
        /// Same keyed update pattern as AtualizarBasesDoPisCofinsCapaNota, setting TOT_QUANTIDADES;
        /// the affected-row count is discarded, so a key that matches nothing goes unnoticed.
        /// </summary>
        public void AtualizaQuantidadeTotalDeItensNaCapa(double totQuantidade, int empresa, int revenda, string tipoTransacao, int contador, long numeroNF, string serieNF, System.Data.IDbTransaction transaction = null)
        {
            try
            {
                var query = @"UPDATE
	                            FAT_MOVIMENTO_CAPA
                            SET
	                            TOT_QUANTIDADES = :totQuantidade
                            WHERE
	                            EMPRESA = :empresa
	                            AND REVENDA = :revenda
	                            AND TIPO_TRANSACAO = :tipoTransacao
	                            AND CONTADOR = :contador
	                            AND NUMERO_NOTA_FISCAL = :numeroNF
	                            AND SERIE_NOTA_FISCAL = :serieNF";
                DbContext.Execute(query, new
                {
                    totQuantidade = totQuantidade,
                    empresa = empresa,
                    revenda = revenda,
                    tipoTransacao = tipoTransacao,
                    contador = contador,
                    numeroNF = numeroNF,
                    serieNF =  serieNF,
                }, transaction);
            }
            catch (Exception e)
            {
                // Failures are wrapped the same way, with status 500 and the original message
                // appended.
                throw new BeltaroException("Erro ao atualizar FAT_MOVIMENTO_CAPA em Total de quantidade total de itens.\n " + e.Message, statusCode: 500);
            }
        }

        /// <summary>
        /// Gate run before replacing a DANFE file, answered through repeated calls: missing client,
        /// note number or series fails with 412. With no answer yet and a file name already on
        /// record, it throws status 208 carrying a yes/no dialog. The caller resends with the
        /// answer, and only "S" lets the method return normally. Example: first call with
        /// NomeArqDanfe "x.pdf" and no answer gives 208; resent with "S", it passes; with "N", it
        /// gives 412.
        /// </summary>
        public void ValidaAlterarArqDanfe(ValidaIncluirAlterarArqDanfeRequest request)
        {
            if (request.Cliente == null || request.NumeroNotaFiscal == null || string.IsNullOrEmpty(request.SerieNotaFiscal))
            {
                throw new BeltaroException("Cliente, numero nota fiscal, ou serie não preenchida!", stackTrace: null, statusCode: 412);
            }

            // The question is asked only when there is an existing file name to overwrite.
            if (string.IsNullOrEmpty(request.PerguntaAlterarArquivoDanfe) && !string.IsNullOrEmpty(request.NomeArqDanfe))
            {
                string mensagem = "Deseja alterar o arquivo Danfe?";
                BeltaroDialogConfirmationModel lcd = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);
                // The dialog model travels as the exception's inner value, so the client receives
                // the question together with the 208 status.
                throw new BeltaroException("Operação necessita de confirmação", stackTrace: null, statusCode: 208, inner: lcd);
            }
            // This also fires when no answer was given and no file name exists, since null differs
            // from "S"; that case ends in 412 "Ação não realizada!" rather than passing.
            if (request.PerguntaAlterarArquivoDanfe != "S")
            {
                throw new BeltaroException("Ação não realizada!", stackTrace: null, statusCode: 412);
            }
        }

        /// <summary>
        /// Checks the request and an attached file, then delegates to GravaArquivoDanfe and returns
        /// the stored file name.
        /// </summary>
        public string IncluiAlteraArqDanfe(IncluirAlterarArqDanfeRequest request)
        {
            if (request.Cliente == null || request.NumeroNotaFiscal == null || string.IsNullOrEmpty(request.SerieNotaFiscal))
            {
                throw new BeltaroException("Cliente, numero nota fiscal, ou serie não preenchida!", stackTrace: null, statusCode: 412);
            }
            if (request.File == null)
            {
                throw new BeltaroException("Nenhum arquivo encontrado!", stackTrace: null, statusCode: 412);
            }

            // Cliente and NumeroNotaFiscal are nullable; .Value is reached only after the null
            // checks above have passed.
            return GravaArquivoDanfe(request.Empresa, request.Revenda, request.File, request.Cliente.Value, request.NumeroNotaFiscal.Value, request.SerieNotaFiscal, request.Contador);
        }


        /// <summary>
        /// Builds the DANFE file name from the client's CPF/CNPJ left-padded with zeros to 14
        /// digits, the note number, the series and the upload's extension. It writes the file into
        /// the revenda's image directory and records the name on the header. Example, with
        /// separator "_": CPF "12345678901", note 1234, series "1", file "a.pdf" give
        /// "00012345678901_12341_Danfe.pdf".
        /// </summary>
        public string GravaArquivoDanfe(int empresa, int revenda, IFormFile file, int cliente, long nota, string serie, int contador)
        {
            MelveLin.DTO.Requests.Financeiro.Alcadas.DiretorioParametrosModel diretorioParametrosModel = (new GerRevendaModulo()).ObterDiretorioParametrosModel(empresa, revenda);
            // A missing parameter record and an empty directory both end here, since the
            // null-conditional makes the tested value null.
            if (string.IsNullOrEmpty(diretorioParametrosModel?.DirImagemNotaFiscal))
            {
                throw new BeltaroException("Parâmetros de visualização de imagens incorretos.", stackTrace: null, statusCode: 412);
            }

            // If no CPF/CNPJ comes back, the value stays null and string concatenation treats it
            // as empty, so the name then starts with the separator.
            string cpfCnpj = new FatClienteModulo().ObterCpfCnpj(cliente)?.PadLeft(14, '0');

            string @out = cpfCnpj + diretorioParametrosModel.Separador + nota + serie + diretorioParametrosModel.Separador + "Danfe" + System.IO.Path.GetExtension(file.FileName);
            // The directory and name are joined by plain concatenation, so DirImagemNotaFiscal
            // must already end with whatever path separator the file system needs.
            MelveLin.Seguranca.SegurancaArquivos sa = new MelveLin.Seguranca.SegurancaArquivos(diretorioParametrosModel.DirImagemNotaFiscal + @out, @out);

            // A null IsValid counts as invalid; in that case nothing is written or recorded, yet
            // the built name is still returned.
            if (sa.IsValid ?? false)
            {
                // Any previous file at the same path is removed first, so a new upload replaces
                // the old DANFE for that client, note and series.
                if (System.IO.File.Exists(sa.CaminhoSeguro))
                {
                    System.IO.File.Delete(sa.CaminhoSeguro);
                }
                using (System.IO.FileStream fileStream = new System.IO.FileStream(sa.CaminhoSeguro, System.IO.FileMode.Create))
                {
                    file.CopyTo(fileStream);
                }
                // The name is stored only after the copy finished, outside any transaction, so the
                // header is updated only when a file was actually written.
                AlterarNomeArquivoDanfe(@out, cliente, empresa, revenda, nota, serie, contador, null);
            }
            return @out;
        }

        /// <summary>
        /// Finds headers carrying a given NF-e access key together with client name and transaction
        /// kind; the inner joins drop any header whose client or transaction type has no matching
        /// row.
        /// </summary>
        public ConsultaNotaChaveNfeModel ConsultaNotaChaveNfe(int empresa, int revenda, string nfeChaveAcesso)
        {
            // Ordering by TIPO_TRANSACAO fixes which header comes first when several share the
            // same key.
            var query = @" select FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal, FMC.SERIE_NOTA_FISCAL SerieNotaFiscal, FMC.TIPO_TRANSACAO TipoTransacao, 
                           FMC.CONTADOR Contador, FMC.CLIENTE Cliente, FC.NOME Nome, FTT.TIPO Tipo, FMC.CANCELAR Cancelar, 
                           FMC.DTA_PROCESSAMENTO DtaProcessamento
                      from FAT_MOVIMENTO_CAPA FMC  
                           inner join FAT_CLIENTE FC ON (FMC.CLIENTE = FC.CLIENTE)
                           inner join FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO) 
                     where FMC.EMPRESA = :empresa
                     and   FMC.REVENDA = :revenda
                     and   FMC.NFE_CHAVE_ACESSO = :nfeChaveAcesso
                     order by FMC.TIPO_TRANSACAO";

            return DbContext.Obter<ConsultaNotaChaveNfeModel>(query, new { empresa = empresa, revenda = revenda, nfeChaveAcesso = nfeChaveAcesso });
        }
        /// <summary>
        /// Prepares the data for the "Confirmação da Operação" event screen from the request alone,
        /// with no database access; the five required fields are checked in order, and the first
        /// missing one decides the 412 message.
        /// </summary>
        public AbreTelaEventoResult AbreTelaEvento(AbreTelaEventoRequest request)
        {
            AbreTelaEventoResult result = new AbreTelaEventoResult();

            if (string.IsNullOrEmpty(request.NfeChaveAcesso))
            {
                throw new BeltaroException($"Falta informar o campo [{"Chave de Acesso Nota Fiscal Eletrônica"}].", stackTrace: null, statusCode: 412);
            }
            if (request.NumeroNotaFiscal == null)
            {
                throw new BeltaroException($"Falta informar o campo [{"Número Nota Fiscal"}].", stackTrace: null, statusCode: 412);
            }
            if (string.IsNullOrEmpty(request.SerieNotaFiscal))
            {
                throw new BeltaroException($"Falta informar o campo [{strSerie}].", stackTrace: null, statusCode: 412);
            }
            if (request.Contador == null)
            {
                throw new BeltaroException($"Falta informar o campo [{"Contador"}].", stackTrace: null, statusCode: 412);
            }
            if (string.IsNullOrEmpty(request.TipoTransacao))
            {
                throw new BeltaroException($"Falta informar o campo [{"Tipo de Transsação"}].", stackTrace: null, statusCode: 412);
            }


            // Cliente and NomeCliente are copied without a check, so they may be null in the
            // result.
            result.JustificativaNaoRealizadoVisible = false;
            result.NumeroNotaFiscal = request.NumeroNotaFiscal;
            result.SerieNotaFiscal = request.SerieNotaFiscal;
            result.TipoTransacao = request.TipoTransacao;
            result.Contador = request.Contador;
            result.NfeChaveAcesso = request.NfeChaveAcesso;
            result.Cliente = request.Cliente;
            result.NomeCliente = request.NomeCliente;
            // Event type, descriptions and sequence are constants, so every call yields the same
            // event with sequence 1 whatever note is sent.
            result.TipoEvento = "210200";
            result.DescricaoEvento = "Confirmacao de Operacao registrada";
            result.NomeTelaEvento = "Eventos de uma NF-e Confirmação da Operação";
            result.Sequencia = 1;
            return result;
        }

        /// <summary>
        /// Runs one query per item and builds a single message listing every item the query
        /// returns; an empty list, or no item found, gives "".
        /// </summary>
        public string VerificaMovimentoPecas(List<ItemEntradaSimplificadoModel> listaItens)
        {
            string itensRetorno = "";
            // The time is taken once before the loop, so every item is tested against the same
            // cutoff even if the loop is slow.
            DateTime dataAtual = DateTime.Now;

            foreach (var itemEntrada in listaItens)
            {
                // Matches items on finished (STATUS 'F') normal entry notes (TT.TIPO 'E', SUBTIPO
                // 'N') dated up to now, excluding series 'EP'; GROUP BY reduces the result to at
                // most one row per item.
                string query = @"SELECT ITEM_ESTOQUE
                                           FROM FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_ITEM MI, FAT_TIPO_TRANSACAO TT 
                                           WHERE MI.ITEM_ESTOQUE = :ItemEstoque
                                             AND MI.EMPRESA = MC.EMPRESA
                                             AND MI.REVENDA = MC.REVENDA
                                             AND MI.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL
                                             AND MI.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL
                                             AND MI.TIPO_TRANSACAO = MC.TIPO_TRANSACAO
                                            AND MI.CONTADOR = MC.CONTADOR
                                             AND MI.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                                             AND MI.EMPRESA = :Empresa
                                             AND MI.REVENDA = :Revenda
                                             AND MC.SERIE_NOTA_FISCAL <> 'EP'
                                             AND MC.STATUS  = 'F'
                                             AND MC.DTA_ENTRADA_SAIDA <= :dataProcessamento
                                             AND TT.TIPO = 'E'
                                             AND TT.SUBTIPO_TRANSACAO = 'N' 
                                             GROUP BY MI.ITEM_ESTOQUE";

                // ExecuteScalar reads the first column of the first row; when nothing matches, the
                // value is treated as empty and the item is skipped.
                var itemRetorno = DbContext.ExecuteScalar<string>(query, new { ItemEstoque = itemEntrada.ItemEstoque, dataProcessamento = dataAtual, Empresa = itemEntrada.Empresa, Revenda = itemEntrada.Revenda });

                // Example: items A and B both found give " \r\n As seguintes peças ainda não foram
                // movimentadas: A, B"; the header text is added only before the first item.
                if (!string.IsNullOrEmpty(itemRetorno))
                {                    
                    if (string.IsNullOrEmpty(itensRetorno))
                    {
                       itensRetorno += " \r\n As seguintes peças ainda não foram movimentadas: " + itemRetorno;                       
                    }
                    else
                    {
                        itensRetorno += ", " + itemRetorno;
                    }
                }
            }

            return itensRetorno;
        }
    }



}
