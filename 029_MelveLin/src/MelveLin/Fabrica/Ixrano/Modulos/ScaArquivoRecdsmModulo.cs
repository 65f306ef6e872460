/*
 * Builds a sales-movement extract for one company and dealer over a date range. Each invoice item
 * from FAT_MOVIMENTO_CAPA and FAT_MOVIMENTO_ITEM in the period becomes one ScaSegmentoRjdModel
 * row. The query joins data on the stock item, category, per-dealer stock, transaction type,
 * department, customer and SCA_PARAMETRO. It fills the remaining fields with constants or with
 * values echoed from the request, and an optional list of transaction types narrows the result.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaArquivoRecdsmModulo : BaseModulo
    {
        public List<ScaSegmentoRjdModel> ObterListaSegmentoRjd(ScaArquivoRecdsmRequest filtro, IDbTransaction transaction = null)
        {
            // SaldoEstoque is the accounting quantity minus the workshop-reserved, negotiation,
            // allocated and quoted quantities, so 10 - 2 - 1 - 0 - 3 gives 4. ValorUnitarioFinal
            // divides the item's invoice total by its quantity, so 150.00 / 3 gives 50.00. CnpjCpf
            // takes CGC as 14 characters when FISJUR is 'J', and CPF as 11 characters otherwise.
            // The LEFT JOINs leave ChassiMotor, Modelo, Km and Municipio null when nothing
            // matches. Every INNER JOIN, SCA_PARAMETRO included, drops items that have no match.
            // BETWEEN includes both dates.
            var sql = $@" SELECT SP.NUMERO_DN CodConc,
								 FMC.DTA_ENTRADA_SAIDA DataNota,
								 PIE.ITEM_ESTOQUE_PUB CodItem,
								 PIE.DES_ITEM_ESTOQUE DescItem,
								 PC.CATEGORIA Linha,
								 PC.DES_CATEGORIA DescLinha,
								 PIR.CLASS_ABC Abc,
								 FTT.TIPO_TRANSACAO Transacao,
								 FTT.DES_TIPO_TRANSACAO DescTransacao,
								 :TipoMovimento TipoMovimento,
								 GD.DEPARTAMENTO,
								 GD.NOME DescDepartamento,
								 FMC.NUMERO_NOTA_FISCAL Documento,
								 'S' GeraDemanda,
								 'N' TipoDemanda,
								 'P' TipoExpurgo,
								 CAST(FMI.QUANTIDADE AS DECIMAL(12,2)) Quantidade,
								 CAST(PIR.QTD_CONTABIL - PIR.QTD_RES_OFICINA - PIR.QTD_NEGOCIACAO - PIR.QTD_ALOCADA - PIR.QTD_ORCADA AS DECIMAL(7,2)) SaldoEstoque,
								 CAST((FMI.VAL_TOTAL_NOTA_ITEM / FMI.QUANTIDADE) AS DECIMAL(12,2)) ValorUnitarioFinal,
								 FC.NOME NomeCliente,
							     case FC.FISJUR when 'J' then (select cast(CGC as varchar(14))
															  from FAT_PESSOA_JURIDICA
															 where CLIENTE = FC.CLIENTE)
														  else (select cast(CPF as varchar(11))
															  from FAT_PESSOA_FISICA
															 where CLIENTE = FC.CLIENTE) 
								 end CnpjCpf,
								 FCM.COD_MUNICIPIO Municipio,
								 FC.UF_ENTREGA Uf,
								 OA.CHASSI ChassiMotor,
								 VM.DES_MODELO Modelo,
								 OA.KILOMETRAGEM Km
						  FROM FAT_MOVIMENTO_CAPA FMC
						  INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
						  INNER JOIN GER_DEPARTAMENTO GD ON (GD.EMPRESA = FMC.EMPRESA
															 AND GD.REVENDA = FMC.REVENDA
															 AND GD.DEPARTAMENTO = FMC.DEPARTAMENTO)
						  INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = FMC.CLIENTE)
						  LEFT JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = FMC.EMPRESA
															AND OA.REVENDA = FMC.REVENDA
															AND OA.CONTATO = FMC.CONTATO)
						  LEFT JOIN VEI_MODELO VM ON (VM.EMPRESA = OA.EMPRESA
													   AND VM.MODELO = OA.MODELO)
						  INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA	
																AND FMI.REVENDA = FMC.REVENDA
																AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
																AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
																AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
																AND FMI.CONTADOR = FMC.CONTADOR)
						  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA
															  AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)	
						  INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA
														  AND PC.CATEGORIA = PIE.CATEGORIA)
						  INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA
															  AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
															  AND PIR.REVENDA = FMC.REVENDA)
						  INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = FMC.EMPRESA
														  AND SP.REVENDA = FMC.REVENDA)						
						  LEFT JOIN FAT_COD_MUNICIPIO FCM ON (FCM.MUNICIPIO = FC.MUNICIPIO_ENTREGA)
						  WHERE FMC.EMPRESA = :Empresa 
							AND FMC.REVENDA = :Revenda
							AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal ";

            // The IN clause is added only for a non-empty array. A null or empty TipoTransacao
            // keeps every transaction type in the period and never produces an empty IN list.
            if (filtro.TipoTransacao != null && filtro.TipoTransacao.Length > 0)
            {
                sql += " AND FMC.TIPO_TRANSACAO IN :TipoTransacao ";
            }


            // All six filter values are bound by property name, and TipoMovimento is also echoed
            // into each row. TipoTransacao is passed even when the IN clause was not added.
            return DbContext.ObterLista<ScaSegmentoRjdModel>(sql, new
            {
                filtro.Empresa,
                filtro.Revenda,
                filtro.DtaInicial,
                filtro.DtaFinal,
                filtro.TipoTransacao,
                filtro.TipoMovimento

            }, transaction, true);

        }
    }
}
