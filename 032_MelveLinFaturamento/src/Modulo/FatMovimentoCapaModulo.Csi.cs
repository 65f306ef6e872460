/*
 * Adds four database operations on invoice header rows (FAT_MOVIMENTO_CAPA) to the partial module
 * class, each sending a SQL string with colon-prefixed named parameters through DbContext. One
 * lists customer, address, phone and vehicle data for finalized sales in a date range, then
 * reformats each CPF/CGC in memory. Another overwrites the stored totals of one invoice,
 * optionally inside the caller's transaction. The remaining two read a single invoice's keys or
 * its NF-e summary. The methods share no state besides DbContext and need no call order.
 */
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using MelveLin.Utils.Extensions;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo: BaseModulo, IFatMovimentoCapaModulo
    {
        /// <summary>
        /// Both date bounds go to a SQL BETWEEN, so a null bound makes the comparison unknown and
        /// no rows come back.
        /// </summary>
        public List<FatMovimentoCapaCsiModel> ObterListaFatMovimentoCapaCsi(
            int empresa,
            int revenda,
            DateTime? dtaEntradaSaidaInicial,
            DateTime? dtaEntradaSaidaFinal
    )
        {
            // The inner joins narrow the rows to invoices with STATUS 'F' and transaction TIPO 'S'
            // / SUBTIPO 'N'. The vehicle must have an OFI_FICHA_SEGUIMENTO row for its chassis,
            // and the contact's customer must be 'F' or 'J'. An invoice with several vehicle rows
            // yields one row per vehicle. ENDERECO_MALA = 2 picks the billing address and any
            // other value picks delivery. Phone 1 prefers the landline and falls back to the
            // mobile. For 'F', phone 2 is the mobile when a landline exists, else the business
            // phone; for 'J' it is 0. Ano joins the two years with '/', so 2019 and 2020 give
            // "2019/2020".
            var sqlComando = $@"
					SELECT
						FC.FISJUR Fisjur,
						FC.NOME Nome,
						CASE
							FC.FISJUR
							WHEN 'F'
								THEN CAST(FPF.CPF AS VARCHAR(14))
							ELSE FPJ.CGC
						END CpfCgc,
						CASE
							FC.FISJUR
							WHEN 'F'
								THEN CAST(FPF.CPF AS VARCHAR(14))
							ELSE FPJ.CGC
						END CpfCgcFormatado,
						CASE 
							WHEN FC.ENDERECO_MALA = 2
								THEN FC.MUNICIPIO_COBRANCA
							ELSE FC.MUNICIPIO_ENTREGA
						END Municipio,
						CASE 
							WHEN FC.ENDERECO_MALA = 2
								THEN FC.UF_COBRANCA
							ELSE FC.UF_ENTREGA
						END Uf,
						CASE 
							WHEN FC.ENDERECO_MALA = 2
								THEN {CNPUtils.SQLConcatCampos(DbContext.IsOracle(), "FC.TIPOVIA_COBRANCA", "' '", "FC.LOGRADOURO_COBRANCA")}
							ELSE {CNPUtils.SQLConcatCampos(DbContext.IsOracle(), "FC.TIPOVIA_ENTREGA", "' '", "FC.LOGRADOURO_ENTREGA")}
						END Endereco,
						CASE 
							WHEN FC.ENDERECO_MALA = 2
								THEN FC.BAIRRO_COBRANCA
							ELSE FC.BAIRRO_ENTREGA
						END Bairro,
						CASE 
							WHEN FC.ENDERECO_MALA = 2
								THEN FC.CEP_COBRANCA
							ELSE FC.CEP_ENTREGA
						END Cep,
						CASE 
							WHEN FC.DDD_TELEFONE IS NOT NULL
								THEN FC.DDD_TELEFONE
							ELSE FC.DDD_CELULAR
						END DddTelefone1,
						CASE 
							WHEN FC.TELEFONE IS NOT NULL
								THEN FC.TELEFONE
							ELSE FC.CELULAR
						END Telefone1,
						CASE 
							WHEN FC.FISJUR = 'F'
								THEN (
										CASE 
											WHEN FC.DDD_TELEFONE IS NOT NULL
												THEN FC.DDD_CELULAR
										ELSE FPF.DDD_COMERCIAL
									END
										)
							ELSE 0
						END DddTelefone2,
						CASE 
							WHEN FC.FISJUR = 'F'
								THEN (
										CASE 
											WHEN FC.TELEFONE IS NOT NULL
												THEN FC.CELULAR
										ELSE FPF.TELEFONE_COMERCIAL
									END
										)
							ELSE 0
						END Telefone2,
						OFS.CHASSI Chassi,
						OFS.MODELO Modelo,
						CAST(({CNPUtils.SQLConcatCampos(DbContext.IsOracle(), "OFS.ANO_FABRICACAO", "'/'", "OFS.ANO_MODELO")}) AS VARCHAR(9)) Ano,
						FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
						FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						VV.VEICULO Veiculo
					FROM
						FAT_MOVIMENTO_CAPA FMC
					INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON
						FMV.EMPRESA = FMC.EMPRESA
						AND FMV.REVENDA = FMC.REVENDA
						AND FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
						AND FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
						AND FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
						AND FMV.CONTADOR = FMC.CONTADOR
					INNER JOIN FAT_TIPO_TRANSACAO FTT ON
						FTT.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO
						AND FTT.TIPO = 'S'
						AND FTT.SUBTIPO_TRANSACAO = 'N'
					INNER JOIN VEI_VEICULO VV ON
						VV.EMPRESA = FMV.EMPRESA
						AND VV.VEICULO = FMV.VEICULO
					INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON
						OFS.CHASSI = VV.CHASSI
					INNER JOIN CAC_CONTATO CC ON
						CC.EMPRESA = FMC.EMPRESA
						AND CC.REVENDA = FMC.REVENDA
						AND CC.CONTATO = FMC.CONTATO
					INNER JOIN FAT_CLIENTE FC ON
						FC.CLIENTE = CC.CLIENTE
						AND FC.FISJUR IN ('F','J')
					LEFT JOIN FAT_PESSOA_FISICA FPF ON
						FPF.CLIENTE = FC.CLIENTE
					LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON
						FPJ.CLIENTE = FC.CLIENTE
					WHERE
						FMC.STATUS = 'F'
						AND FMC.EMPRESA = :Empresa
						AND FMC.REVENDA = :Revenda
						AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaEntradaSaidaInicial AND :DtaEntradaSaidaFinal
					ORDER BY
						FMC.NUMERO_NOTA_FISCAL,
						FMC.SERIE_NOTA_FISCAL,
						FMC.DTA_ENTRADA_SAIDA";

            // The anonymous object's property names must match the :Empresa, :Revenda and date
            // placeholders in the SQL text.
            var fatMovimentoCapaCsiModel = DbContext.ObterLista<FatMovimentoCapaCsiModel>(sqlComando, new
            {
                Empresa = empresa,
                Revenda = revenda,
                DtaEntradaSaidaInicial = dtaEntradaSaidaInicial,
                DtaEntradaSaidaFinal = dtaEntradaSaidaFinal,
            });

            // CpfCgcFormatado arrives from SQL holding the same raw document as CpfCgc. This pass
            // overwrites it in place on each row and leaves CpfCgc raw.
            fatMovimentoCapaCsiModel.ForEach(x => {
                // For individuals, a null document is replaced with an empty string before
                // CNPUtils.FormataCPF is applied.
                if (x.Fisjur == 'F') {
                    x.CpfCgcFormatado = CNPUtils.FormataCPF(x.CpfCgcFormatado ?? "");
                }

                // For companies, the FormataCgcCpf extension formats the value.
                if (x.Fisjur == 'J') {
                    x.CpfCgcFormatado = x.CpfCgcFormatado.FormataCgcCpf();
                }
            });

            // The same list DbContext returned comes back, already mutated by the formatting pass.
            return fatMovimentoCapaCsiModel;
        }

        /// <summary>
        /// Overwrites the note total, merchandise total and discount of the one invoice identified
        /// by the six key columns. The request must expose properties named like every placeholder:
        /// TotalNota, TotalMercadoria, TotalDesconto, Empresa, Revenda, TipoTransacao,
        /// NroNotaFiscal, SerieNotaFiscal and Contador. When a transaction is given, the update
        /// joins it, so a caller can commit it together with its other writes.
        /// </summary>
        public void AtualizaTotaisFatMovimentoCapa(AtualizaTotaisFatMovimentoCapaRequest request, System.Data.IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE FAT_MOVIMENTO_CAPA SET TOT_NOTA_FISCAL = :TotalNota,
                                                              TOT_MERCADOA = :TotalMercadoria,
                                                              VALDESCONTO = :TotalDesconto
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and TIPO_TRANSACAO = :TipoTransacao
                                   and NUMERO_NOTA_FISCAL = :NroNotaFiscal
                                   and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                   and CONTADOR = :Contador", request, transaction, buffered: true);
        }

        /// <summary>
        /// Finds the invoice keys tied to a counter expedition (EXPEDICAO_BALCAO = 'S') for a
        /// contact. The link uses company, branch, transaction type and contact rather than the
        /// invoice number.
        /// </summary>
        public FatMovimentoCapaBaseModel ObtemDadosNfExpedicaoBalcao(
            int empresa, 
            int revenda, 
            long contato) 
        {
            // The returned fields are exactly the key columns that AtualizaTotaisFatMovimentoCapa
            // and ObterDadosSimplificadoNfe use to locate one invoice.
            string sqlComando = @"SELECT
	                            FMC.EMPRESA Empresa,
	                            FMC.REVENDA Revenda,
	                            FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
	                            FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
	                            FMC.TIPO_TRANSACAO TipoTransacao,
	                            FMC.CONTADOR Contador
                            FROM
	                            FAT_MOVIMENTO_CAPA FMC
                            INNER JOIN FAT_EXPEDICAO FE ON
	                            (FMC.EMPRESA = FE.EMPRESA
		                            AND FMC.REVENDA = FE.REVENDA
		                            AND FMC.TIPO_TRANSACAO = FE.TIPO_TRANSACAO
		                            AND FMC.CONTATO = FE.CONTATO)
                            WHERE
	                            FE.EMPRESA = :empresa
	                            AND FE.REVENDA = :revenda
	                            AND FE.EXPEDICAO_BALCAO = 'S'
	                            AND FE.CONTATO = :contato";

            // Lower-case property names match the :empresa, :revenda and :contato placeholders.
            return DbContext.Obter<FatMovimentoCapaBaseModel>(sqlComando, new
            {
                empresa,
                revenda,
                contato
            });
        }

        /// <summary>
        /// Reads NF-e access key, send date, document date, total and customer document for one
        /// invoice addressed by its full six-part key.
        /// </summary>
        public DadosNfeModel ObterDadosSimplificadoNfe(
            int empresa,
            int revenda,
            long numeroNotaFiscal,
            string serieNotaFiscal,
            string tipoTransacao,
            int contador)
        {
            // The left joins keep the invoice even without a matching customer, leaving CgcCpf
            // null. Any FISJUR other than 'J' takes the CPF branch. That branch casts to
            // varchar(11) and applies no formatting, unlike the listing above.
            var sqlComando = @"Select FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
                   			   FMC.SERIE_NOTA_FISCAL as SerieNotaFiscal,
                   			   FMC.NFE_CHAVE_ACESSO as NfeChaveAcesso,
                   			   FMC.NFE_DTA_ENVIO as NfeDataEnvio,
                   			   FMC.DTA_DOCUMENTO as DataDocumento,
                   			   FMC.TOT_NOTA_FISCAL as TotalNotaFiscal,
                               case when FC.FISJUR = 'J' then FPJ.CGC
                                    else CAST(FPF.CPF as varchar(11)) end CgcCpf
					      from FAT_MOVIMENTO_CAPA FMC
							   left join FAT_CLIENTE FC
                            on (FMC.CLIENTE = FC.CLIENTE)
                               left join FAT_PESSOA_FISICA FPF 
                            on (FPF.CLIENTE = FC.CLIENTE)
                               left join FAT_PESSOA_JURIDICA FPJ 
                            on (FPJ.CLIENTE = FC.CLIENTE) 
					         where FMC.EMPRESA = :empresa
                   		   and FMC.REVENDA = :revenda
                   		   and FMC.NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                   		   and FMC.SERIE_NOTA_FISCAL = :serieNotaFiscal
                   		   and FMC.TIPO_TRANSACAO = :tipoTransacao
                   		   and FMC.CONTADOR = :contador";

            // Each anonymous property name matches the same-named lower-case placeholder in the
            // query.
            return DbContext.Obter<DadosNfeModel>(sqlComando, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal,
                tipoTransacao,
                contador
            });
        }
    }
}
