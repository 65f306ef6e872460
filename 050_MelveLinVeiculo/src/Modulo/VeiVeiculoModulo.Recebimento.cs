/*
 * Reads and writes vehicle rows in VEI_VEICULO and their web-integration rows in
 * VEI_VEICULO_INTEGRACAO through the shared base.DbContext. Most writes accept an optional caller
 * transaction, so several updates can commit or roll back as one. The receiving update reads the
 * old row, updates it, then logs both images. A vehicle's web-sync life runs through three calls:
 * InsereIntegracaoWebVeiculo creates the integration row, AtualizaDataIntegracaoWebVeiculo stamps
 * its date and id, and LimparIntegracaoWeb blanks them again. The two stock listings read those
 * same columns, so each of these calls moves a vehicle into or out of what the listings return.
 */
using System;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Interfaces.Veiculos;
using System.Collections.Generic;
using System.Security.Cryptography;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using System.Data;
using MelveLin.DTO.Models.Veiculo;
using System.Linq;
using MelveLin.Geral;
using MelveLin.Veiculo.Modulo;
using maior = MelveLin.ExceptionManager.BeltaroException;
using MelveLin.Geral.Modulo;
using MelveLin.Utils.CNPComponentes;
using System.Runtime.InteropServices;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : MelveLin.Infra.Modulos.BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Returns a fixed success text or throws, so the return value only shows that at least one
        /// row changed. The optional transaction is passed to the read, the update and the log
        /// alike, so all three see the same uncommitted state.
        /// </summary>
        public string AlteraRegistroRecebimentoVeiculo(VeiVeiculoModel registro, VeiVeiculoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The previous state is read before the update so the change log can hold both the
            // before and after images. Reading it afterwards would log identical rows.
            VeiVeiculoModel registroAntigo = this.ObterVeiculo(identificadorRegistro.Empresa, identificadorRegistro.Veiculo, transaction);

            // Every listed column is set from the matching property of the update model in one
            // statement, so a value the caller left unset in registro is still written. Columns
            // not listed, such as PRECO_MINIMO_COMERCIALIZACAO, FORMA_AQUISICAO and DTA_VENDA,
            // keep their stored values. The :Name placeholders are resolved against
            // VeiVeiculoUpdateModel, so renaming a property there or a placeholder here breaks the
            // binding.
            var sql =
                    @"UPDATE VEI_VEICULO SET 
                                TRIBUTA_FRETE = :TributaFrete,
                                TRIBUTA_SEGURO = :TributaSeguro,
                                TRIBUTA_VEICULO = :TributaVeiculo,
                                TRIBUTA_OPCIONAIS = :TributaOpcionais,
                                SITUACAO_AUXILIAR = :SituacaoAuxiliar,
                                QUILOMETRAGEM = :Quilometragem,
                                DEPARTAMENTO = :Departamento,
                                DES_VEICULO = :DesVeiculo,
                                LOCALIZACAO = :Localizacao,
                                COD_SEGMENTO_NCM = :CodSegmentoNcm,
                                OPCIONAIS = :Opcionais,
                                COD_EAN_GTIN = :CodEanGtin,
                                COD_EAN_TRIB_GTIN = :CodEanTribGtin,
                                FP_JUROS1 = :FpJuros1,
                                FP_DIAS1 = :FpDias1,
                                FP_JUROS2 = :FpJuros2,
                                FP_DIAS2 = :FpDias2,
                                FP_JUROS3 = :FpJuros3,
                                FP_DIAS3 = :FpDias3,
                                FP_JUROS4 = :FpJuros4,
                                FP_DIAS4 = :FpDias4,
                                FP_JUROS5 = :FpJuros5,
                                FP_DIAS5 = :FpDias5,
                                VAL_BONUS = :ValBonus,
                                PRC_IMPORTACAO_CI = :PrcImportacaoCi,
                                PRECO_ECOMMERCE = :PrecoEcommerce,
                                DISPONIVEL_ECOMMERCE = :DisponivelEcommerce,
                                REVENDA_ORIGEM = :RevendaOrigem,
                                PRECO_CONCESSIONARIA = :PrecoConcessionaria,
                                PCT_PIS_IMPORTA = :PctPisImporta,
                                PCT_COFINS_IMPORTA = :PctCofinsImporta,
                                PCT_BASE_PIS = :PctBasePis,
                                PCT_BASE_COFINS = :PctBaseCofins,
                                PCT_IMPOSTO_IMPORTACAO = :PctImpostoImportacao,
                                ORIGEM_VEICULO = :OrigemVeiculo,
                                ALIQ_MAJORACAO_COFINS = :AliqMajoracaoCofins,
                                COR = :Cor,
                                CHASSI = :Chassi,
                                FORMULA = :Formula,
                                PEDIDO = :Pedido,
                                MODELO = :Modelo,
                                TIPO_COMERCIALIZACAO = :TipoComercializacao,
                                NOVO_USADO = :NovoUsado,
                                DTA_ENTRADA = :DtaEntrada,
                                DTA_ENTRADA_ESTOQUE = :DtaEntradaEstoque,
                                DTA_COMPRA_FABRICA = :DtaCompraFabrica,
                                DTA_FIM_CORRECAO = :DtaFimCorrecao,
                                DTA_FAT_FABRICA = :DtaFatFabrica,
                                DTA_INICIO_CORRECAO = :DtaInicioCorrecao,
                                COR_INTERNA = :CorInterna,
                                COM_AVALIAS = :ComAvalias,
                                DES_AVALIAS = :DesAvalias,
                                EMPRESA_VENDEDOR_VEICULO = :EmpresaVendedorVeiculo,
                                REVENDA_VENDEDOR_VEICULO = :RevendaVendedorVeiculo,
                                VENDEDOR_VEICULO = :VendedorVeiculo,
                                EMPRESA_NFENTRADA = :EmpresaNfentrada,
                                REVENDA_NFENTRADA = :RevendaNfentrada,
                                NUMERO_NOTA_NFENTRADA = :NumeroNotaNfentrada,
                                SERIE_NOTA_NFENTRADA = :SerieNotaNfentrada,
                                TIPO_TRANSACAO_NFENTRADA = :TipoTransacaoNfentrada,
                                CONTADOR_NFENTRADA = :ContadorNfentrada,
                                SITUACAO = :Situacao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND VEICULO = :OriginalVeiculo";

            // Both the update and the log write run inside this block. The log's record key is
            // company and vehicle joined by a hyphen, so company 3 and vehicle "V100" are logged
            // as "3-V100".
            try
            {
                // Rows are matched by the original company and vehicle keys taken from
                // identificadorRegistro, so the update can also change those key columns in
                // registro. Zero affected rows is treated as a failure rather than a silent no-op.
                if (base.DbContext.Execute(sql, new VeiVeiculoUpdateModel(registro, identificadorRegistro), transaction: transaction) > 0)
                {
                    // The log is written inside the same transaction as the update, so a rollback
                    // by the caller discards both together.
                    new FuncoesGerais().GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_VEICULO", $"{registro.Empresa}-{registro.Veiculo}", registroAntigo, registro, transacao: transaction);
                    // This line is reached only after both the update and the log write succeed.
                    // If GravaLogAlteracao throws, the catch below turns that into the same
                    // table-in-use message, even though the row was already updated within the
                    // transaction.
                    return "Registro atualizado com sucesso";
                }
                // Zero rows means no row has the original company and vehicle keys. This exception
                // is caught right below and rewrapped, so its message reaches callers only inside
                // the wrapper's text.
                throw new maior("Nenhum registro foi atualizado");
            }
            catch (Exception ex)
            {

                // Every failure is rewrapped with the table-in-use or foreign-key hint, including
                // the no-rows case raised just above, and the full inner exception text is
                // appended to the message.
                throw new maior(
                    "Erro ao atualizar registro na tabela 'VEI_VEICULO'. " +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
            }

        }

        /// <summary>
        /// Returns the whole number of days a vehicle has been in stock. The start date is chosen
        /// by the dealer's parameter, and the end is the sale date or, if the vehicle is unsold,
        /// dtaProcessamento. empresa and veiculo locate the vehicle; revenda is used only to pick
        /// the VEI_PARAMETRO row.
        /// </summary>
        public int CalculaDiasEstoque(int empresa, int revenda, string veiculo, DateTime dtaProcessamento)
        {
            // The three candidate start dates and the sale date are read in one query, so the
            // choice below needs no further round trip.
            string sql = @"SELECT DTA_ENTRADA AS DtaEntrada, 
                                       DTA_INICIO_CORRECAO AS DtaInicioCorrecao, 
                                       DTA_FAT_FABRICA AS DtaFatFabrica,
                                       DTA_VENDA AS DtaVenda
                                  FROM VEI_VEICULO 
                                 WHERE EMPRESA = :empresa
                                   AND VEICULO = :veiculo";
            VeiVeiculoDatasMovimentoModel datas = DbContext.Obter<VeiVeiculoDatasMovimentoModel>(sql, new { empresa, veiculo });

            // A null result means there is no row for this company and vehicle. The exception
            // stops the calculation before any date or parameter is used.
            if (datas == null)
            {
                throw new BeltaroException("Veículo não encontrado.");
            }

            // An unsold vehicle is measured up to the processing date that was passed in, so the
            // result changes with the date the caller supplies.
            DateTime dtaVenda = datas.DtaVenda.HasValue ? datas.DtaVenda.Value : dtaProcessamento;

            // The parameter is keyed by company and dealer, so two dealers of the same company can
            // count stock days differently for the same vehicle.
            sql = @"SELECT DTA_CALCULO_ESTOQUE 
                           FROM VEI_PARAMETRO 
                          WHERE EMPRESA = :empresa 
                            AND REVENDA = :revenda";
            // When no value comes back, calculoEstoque is null and the else branch counts from the
            // entry date.
            int? calculoEstoque = DbContext.ObterScalar<int?>(sql, new { empresa, revenda });

            if (calculoEstoque != null)
            {
                // The stock-day rule comes from VEI_PARAMETRO for the dealer. 1 counts from
                // correction start, 2 from factory invoicing, and any other value or a missing
                // parameter falls back to entry date. For example, entry on 1 March and sale on 31
                // March gives 30.
                switch (calculoEstoque.Value)
                {
                    // For example, a correction start of 10 January, with the vehicle unsold and a
                    // processing date of 9 February, gives 30 days.
                    case 1:
                        // TimeSpan.Days truncates toward zero, so partial days are dropped, and a
                        // start date later than the end date gives a negative count.
                        return (dtaVenda.Subtract(datas.DtaInicioCorrecao)).Days;
                    case 2:
                        // Counts from the factory invoice date; factory invoicing on 5 May and a
                        // sale on 20 May return 15.
                        return (dtaVenda.Subtract(datas.DtaFatFabrica)).Days;
                    case 3:
                        // Case 3 and the default give the same result, both counting from the
                        // entry date.
                        return (dtaVenda.Subtract(datas.DtaEntrada)).Days;
                    default:
                        return (dtaVenda.Subtract(datas.DtaEntrada)).Days;
                }
            }
            else
            {
                // This is the same entry-date count as the default case, used when the dealer has
                // no stock-day setting.
                return (dtaVenda.Subtract(datas.DtaEntrada)).Days;
            }
        }

        /// <summary>
        /// This sets only the minimum sale price, without writing a change log. Zero affected rows
        /// are not reported.
        /// </summary>
        public void AtualizaPrecoMinimo(int empresa, string veiculo, decimal valorMinimo, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE VEI_VEICULO 
                                   SET PRECO_MINIMO_COMERCIALIZACAO = :valorMinimo
                                 WHERE EMPRESA = :empresa 
                                   AND VEICULO = :veiculo";
            // Passing the caller's transaction lets this price change commit or roll back together
            // with the caller's other writes.
            base.DbContext.Execute(sql, new { empresa, veiculo, valorMinimo }, transaction);
        }

        /// <summary>
        /// Overwrites only FORMULA for one vehicle, with no change log and no check on the affected
        /// row count, so an unknown vehicle is passed over without an error.
        /// </summary>
        public void AtualizaFormulaVeiculo(int empresa, string veiculo, string formula, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE VEI_VEICULO 
                                   SET FORMULA = :formula
                                 WHERE EMPRESA = :empresa 
                                   AND VEICULO = :veiculo";
            base.DbContext.Execute(sql, new { empresa, veiculo, formula }, transaction);
        }

        /// <summary>
        /// Returns one row per billing movement of the vehicle, each joined to its transaction
        /// type. A vehicle with no movements still yields one row with empty movement and type
        /// fields, unless a type filter is given.
        /// </summary>
        public List<VeiVeiculoCigModel> ObterVeiculosCIG(int empresa, string veiculo, char? tipo = null, char? subtipoTransacao = null)
        {
            // The NFSAIDA columns come from the vehicle itself and the movement columns from
            // FAT_MOVIMENTO_VEICULO, so each row carries both the vehicle's exit invoice and one
            // movement's invoice keys, and the vehicle columns repeat on every row.
            var sql = @"SELECT	
	                                VV.EMPRESA Empresa,
	                                VV.VEICULO Veiculo,
	                                VV.CHASSI Chassi,
	                                VV.REVENDA_ORIGEM RevendaOrigem,
	                                VV.NUMERO_NOTA_NFSAIDA NumeroNotaNfsaida,
	                                VV.SERIE_NOTA_FISCAL_NFSAIDA SerieNotaFiscalNfsaida,
	                                VV.TIPO_TRANSACAO_NFSAIDA TipoTransacaoNfsaida,
	                                VV.CONTADOR_NFSAIDA ContadorNfsaida,
	                                FMV.REVENDA Revenda,
	                                FMV.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
	                                FMV.SERIE_NOTA_FISCAL SerieNotaFiscal,
	                                FMV.TIPO_TRANSACAO TipoTransacao,
	                                FMV.CONTADOR Contador,
	                                FTT.TIPO Tipo,
	                                FTT.SUBTIPO_TRANSACAO SubtipoTransacao
                                FROM
	                                VEI_VEICULO VV
                                LEFT JOIN FAT_MOVIMENTO_VEICULO FMV ON
	                                FMV.EMPRESA = VV.EMPRESA
	                                AND FMV.VEICULO = VV.VEICULO
                                LEFT JOIN FAT_TIPO_TRANSACAO FTT ON
	                                FTT.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO
                                WHERE
	                                VV.EMPRESA = :Empresa
	                                AND VV.VEICULO = :Veiculo";

            // The type and subtype filters apply to the left-joined transaction table. When set,
            // they drop vehicles that have no matching movement, which effectively turns the join
            // into an inner one.
            if (tipo != null)
            {
                // The filter is appended after the existing WHERE, so it combines with the company
                // and vehicle keys by AND.
                sql += " AND FTT.TIPO = :Tipo";
            }

            if (subtipoTransacao != null)
            {
                // This filter is independent of tipo; both can be given, and each one narrows the
                // rows further.
                sql += " AND FTT.SUBTIPO_TRANSACAO = :SubtipoTransacao";
            }

            // All four values are always bound; the ones not referenced in the text are ignored.
            return base.DbContext.ObterLista<VeiVeiculoCigModel>(sql, new { empresa, veiculo, tipo, subtipoTransacao });
        }

        /// <summary>
        /// Returns the used vehicles of one dealer that are in stock, available for sale and not
        /// under a live reservation, with the descriptive, pricing and contact fields of the
        /// listing model. Only vehicles that were never synced, or that have at least one photo
        /// matching the status conditions in the WHERE, are included.
        /// </summary>
        public List<EstoqueDisponivelVendaModel> ObterListaVeiculosEmEstoqueDisponivelParaVenda(int empresa, int revenda, bool naoIntegradosWebServices = true)
        {


            // Most joins are inner joins, so a vehicle with no follow-up record by chassi, or no
            // match for category, model, family, brand, fuel, colour or situation, is left out
            // entirely. Only the postal code, seller, interior colour and integration data may be
            // missing.
            string sql = @"
                            select 
                                 VEI.VEICULO as Veiculo,
                                 VEI.EMPRESA as Empresa,
                                 RNP.NUMERO_DN as NumeroDn,                                 
                                 VEI.CHASSI as Chassi,                                                                
                                 CEP.CIDADE as Cidade,
                                 OFS.DTA_PRIMEIRA_VENDA as DtaPrimeiraVenda , 
                                 OFS.DTA_VENDA as DtaVenda,                                                                                                                                   
                                 OFS.ANO_MODELO as AnoModelo,                                
                                 case OFS.TIPO_TRANSMISSAO 
                                   when 1 then 'M'
                                   when 2 then 'A'
                                   else ''
                                 end as TipoTransmissao,                                 
                                 OFS.KM_ATUAL as KmAtual,
                                 case 
                                   OFS.TIPO_VEICULO when 'P' then 'VP'
                                   else 'VU'
                                 end as TipoVeiculo,
                                 GMA.NOME_MARCA as NomeMarca,
                                 VMO.DES_MODELO as DesModelo,
                                 coalesce(VEI.VERSAO_RENAULT, VMO.DES_MODELO) as DescricaoModelo,                                                                  
                                 OFS.PORTAS as Portas,                                 
                                 OFS.POTENCIA_MOTOR as PotenciaMotor,                                                                                                 
                                 OFS.PLACA as Placa,
                                 VCB.DES_COMBUSTIVEL as DesCombustivel,
                                 VEI.VEI_OBS as VeiObs,
                                 case OFS.TIPO_VEICULO 
                                   when 'C' then 'Comercial'
                                   when 'P' then 'Passeio'
                                   when 'T' then 'Taxi'
                                     else OFS.TIPO_VEICULO
                                 end as CategoriaVeiculo,
                                 VCR.DES_COR as DesCor,
                                 VEI.DES_VEICULO as DesVeiculo,                                                                  
                                 FVD.NOME as Nome,
                                 FVD.DDD_TELEFONE as DddTelefone, 
                                 FVD.TELEFONE as Telefone,                                
                                 VEI.MODELO as Modelo,
                                 VVI.QTD_MESES_GARANTIA as QtdMesesGarantia,
                                 VVI.WEB_VAL_ORIGINAL_COM_TAXAS as WebValOriginalComTaxas,
                                 VVI.WEB_VAL_SEM_TAXAS as WebValSemTaxas,
                                 VVI.WEB_VAL_COM_TAXAS as WebValComTaxas,
                                 OFS.VERSAO as Versao,
                                 VCI.DES_COR as CorInterna,
                                 VMO.LOTACAO as QtdLugares,
                                 VCV.DES_CATEGORIA_VEICULO as DesCategoria,";

            // The years-in-use column is built per database dialect. The Oracle branch floors
            // whole months divided by 12, while DATEDIFF(YEAR) counts calendar-year boundaries
            // crossed, so a car first sold in December reads one year old in January on SQL Server
            // but zero on Oracle.
            if (base.DbContext.IsOracle())
            {
                // For example, a first sale 23 months ago gives FLOOR(23 / 12) = 1, and a null
                // first-sale date gives 0 through COALESCE.
                sql += "COALESCE(FLOOR(MONTHS_BETWEEN(SYSDATE, OFS.DTA_PRIMEIRA_VENDA) / 12), 0 ) AS TempoDeUsoAnos,";
            }
            else
            {
                // DATEDIFF counts year boundaries, so a first sale on 31 December reads 1 on the
                // next 1 January; null dates again become 0.
                sql += "COALESCE((SELECT DATEDIFF(YEAR, OFS.DTA_PRIMEIRA_VENDA, GETDATE())),0) AS TempoDeUsoAnos,";
            }

            // The web-record field and the {lengthDb} function name are spliced into the text
            // rather than bound, so they must be valid SQL fragments for the current dialect. Only
            // empresa and revenda travel as parameters.
            sql += @$"{this.BuscaFieldPossuiRegistroWeb()}                                 
                            from VEI_VEICULO VEI
                               inner join REN_PARAMETRO RNP on (RNP.EMPRESA = VEI.EMPRESA AND RNP.REVENDA = VEI.REVENDA_ORIGEM)
                               inner join GER_REVENDA REV on (REV.EMPRESA = VEI.EMPRESA and REV.REVENDA = RNP.REVENDA)
                               inner join FAT_CLIENTE CLI on (CLI.CLIENTE = REV.CLIENTE)
                               left  join FAT_CEP CEP on (CEP.CEP = CLI.CEP_ENTREGA)
                               inner join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = VEI.CHASSI)
                               inner join VEI_CATEGORIA_VEICULO VCV on (VCV.EMPRESA = OFS.EMPRESA AND VCV.CATEGORIA_VEICULO = OFS.CATEGORIA)
                               inner join VEI_MODELO VMO on (VMO.EMPRESA = VEI.EMPRESA and VMO.MODELO = VEI.MODELO)
                               inner join VEI_FAMILIA VFA on (VFA.EMPRESA = VEI.EMPRESA and VFA.FAMILIA = VMO.FAMILIA)
                               inner join GER_MARCA GMA on (GMA.MARCA = VFA.MARCA)
                               inner join VEI_COMBUSTIVEL VCB on (VCB.COMBUSTIVEL = OFS.COMBUSTIVEL)
                               inner join VEI_COR VCR on (VCR.EMPRESA = VEI.EMPRESA and VCR.COR = VEI.COR)
                               left  join FAT_VENDEDOR FVD on (FVD.EMPRESA = VEI.EMPRESA_VENDEDOR_VEICULO and FVD.REVENDA = VEI.REVENDA_VENDEDOR_VEICULO and FVD.VENDEDOR = VEI.VENDEDOR_VEICULO)
                               inner join VEI_SITUACAO VS ON (VS.EMPRESA = VEI.EMPRESA AND VS.SITUACAO  = VEI.SITUACAO)
                               left  join VEI_COR_INTERNA VCI on ( VEI.EMPRESA = VCI.EMPRESA AND VCI.COR = VEI.COR_INTERNA )
                               left join VEI_VEICULO_INTEGRACAO VVI ON VEI.EMPRESA = VVI.EMPRESA AND VEI.VEICULO = VVI.VEICULO
                            where 
                                VEI.EMPRESA              = :empresa  
                                and VEI.REVENDA_ORIGEM   = :revenda
                                and VS.LOCALIZACAO = 'E' 
                                and VS.DISP_VENDA  = 'S' 
                                and case when (VEI.RESERVADO = 'S') and (VEI.DTA_FIM_RESERVA >= {CNPUtils.DataHoraPSql(DateTime.Now, this.DbContext.IsOracle())} ) then 'S' 
                                    else 'N'end = 'N' 
                                AND VEI.NOVO_USADO  = 'U'
                                and  (    
                                      (VVI.DTA_ULTIMA_INTEGRACAO_WEB is null) OR  
     							 	 ( 
      								  (({lengthDb}(VEI.FOTO_FRENTE)   > 0) AND ((VVI.STATUS_FOTO_FRENTE    in ('A')  OR VVI.STATUS_FOTO_FRENTE   IS  NULL)))  OR
      								  (( VVI.STATUS_FOTO_FRENTE       IN ('E') AND VVI.ID_FOTO_FRENTE IS NOT NULL  ))   OR
       								  (({lengthDb}(VEI.FOTO_TRASEIRA) > 0) AND ((VVI.STATUS_FOTO_TRASEIRA  in ('A')  OR VVI.STATUS_FOTO_TRASEIRA IS  NULL)))  OR
       								  (( VVI.STATUS_FOTO_TRASEIRA IN ('E') AND VVI.ID_FOTO_TRASEIRA  IS NOT NULL  ))     OR
        							  (({lengthDb}(VEI.FOTO_LATERAL)  > 0) AND ((VVI.STATUS_FOTO_LATERAL     in ('A')  OR VVI.STATUS_FOTO_LATERAL  IS  NULL)))  OR
        							  (( VVI.STATUS_FOTO_LATERAL  IN ('E') AND VVI.ID_FOTO_LATERAL  IS NOT NULL  ))       OR
        							  (({lengthDb}(VEI.FOTO_INTERNA)  > 0) AND ((VVI.STATUS_FOTO_INTERNA     in ('A')  OR VVI.STATUS_FOTO_INTERNA  IS  NULL))) OR
        							  (( VVI.STATUS_FOTO_INTERNA  IN ('E') AND VVI.ID_FOTO_INTERNA  IS NOT NULL  )) 	
     							 )) 
                                 and (VVI.WEB_IGNORA_PORTAL_MONTADORA  = 'N'  OR (VVI.WEB_IGNORA_PORTAL_MONTADORA is null))";

            // The reservation end is compared with the application server's clock, inlined as a
            // literal, so a reservation ending at or after that moment excludes the vehicle. The
            // photo block admits a synced vehicle when any of its four photos either has stored
            // bytes with status 'A' or no status, or has status 'E' together with a photo id. A
            // synced vehicle meeting none of these is dropped.
            return base.DbContext.ObterListaScalar<EstoqueDisponivelVendaModel>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// Returns vehicles of one dealer that already carry a web integration id. With
        /// verificarDisponibilidadeEstoque set, it returns only those that no longer meet the
        /// available-for-sale conditions.
        /// </summary>
        public List<EstoqueIndisponivelVendaModel> ObterListaVeiculosIndisponivelParaVenda(int empresa, int revenda, bool verificarDisponibilidadeEstoque = true)
        {
            // Requiring VVI.ID_INTEGRACAO_WEB to be non-null discards the rows the left join could
            // not match, so vehicles without an integration row, or whose row was cleared by
            // LimparIntegracaoWeb, never appear.
            string sql = @"
                            select 
                                 VEI.VEICULO,
                                 VEI.EMPRESA,         
                                 VEI.MODELO, 
                                 VVI.ID_INTEGRACAO_WEB
                            from VEI_VEICULO VEI 
                            inner join VEI_SITUACAO VS ON (VS.EMPRESA = VEI.EMPRESA AND VS.SITUACAO  = VEI.SITUACAO)
                            left join VEI_VEICULO_INTEGRACAO VVI ON VEI.EMPRESA = VVI.EMPRESA AND VEI.VEICULO = VVI.VEICULO
                            where   VEI.EMPRESA             = :empresa  
                                and VEI.REVENDA_ORIGEM      = :revenda   
                                and VVI.ID_INTEGRACAO_WEB is not null ";

                // The reservation test inlines the server's current time, so the result shifts as
                // reservations expire between calls.
                if (verificarDisponibilidadeEstoque)
                {
                    // This is the mirror of the availability filter used for web listing: outside
                    // stock, not for sale, under a live reservation, or flagged to ignore the
                    // manufacturer portal. Without this block, every car that was ever synced is
                    // returned, whatever its state.
                    sql += @"  and(VS.LOCALIZACAO<> 'E'

                                      or VS.DISP_VENDA<> 'S'

                                      or case
                                           when(VEI.RESERVADO = 'S') and(VEI.DTA_FIM_RESERVA >= " + CNPUtils.DataHoraPSql(DateTime.Now, this.DbContext.IsOracle()) + @" ) then 'S'
                                          else 'N'end = 'S'
                                       or(VVI.WEB_IGNORA_PORTAL_MONTADORA = 'S')   )";
                }



        // The same empresa and revenda parameters serve both branches, because the appended block
        // adds no placeholders.
        return base.DbContext.ObterListaScalar<EstoqueIndisponivelVendaModel>(sql, new { empresa, revenda });

        }
        /// <summary>
        /// Creates the integration row with only its key columns set.
        /// AtualizaDataIntegracaoWebVeiculo later fills the sync date and id on that row.
        /// </summary>
        public void InsereIntegracaoWebVeiculo(int empresa, string veiculo)
        {
             // Insert only when no integration row exists, so repeated calls stay idempotent. The
             // check and the insert are separate statements outside any transaction.
             var sql = @" select count(1)
                                    from VEI_VEICULO_INTEGRACAO
                                    WHERE EMPRESA = :Empresa   and VEICULO = :Veiculo";
            // A count of zero is the only case that inserts. Any existing row, even one cleared by
            // LimparIntegracaoWeb, is left as it is.
            if (!(base.DbContext.ObterScalar<int>(sql, new { Empresa = empresa, Veiculo = veiculo }) > 0))
            {
                sql = @" INSERT INTO VEI_VEICULO_INTEGRACAO (EMPRESA, VEICULO) 
                          VALUES(:Empresa, :Veiculo)";
                base.DbContext.Execute(sql, new { Empresa = empresa, Veiculo = veiculo });
            }

        }

        /// <summary>
        /// Stamps the sync time and id on an existing integration row. If
        /// InsereIntegracaoWebVeiculo has not run for this vehicle, the update matches nothing and
        /// no error is raised.
        /// </summary>
        public void AtualizaDataIntegracaoWebVeiculo(ProcuraVeiculoResult filtro)
        {
            // The sync timestamp is inlined as a literal in the dialect-specific format rather
            // than bound as a parameter.
            var dbType = base.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // This overload of DataHoraPSql takes the dialect as a string, unlike the bool used in
            // the listings; both are derived from IsOracle().
            var sql = $@" UPDATE VEI_VEICULO_INTEGRACAO SET DTA_ULTIMA_INTEGRACAO_WEB = {CNPUtils.DataHoraPSql(DateTime.Now, dbType)}, ID_INTEGRACAO_WEB = :IdIntegracaoWeb   WHERE EMPRESA = :Empresa   and VEICULO = :Veiculo ";
            // The web integration id is formed as company, underscore, vehicle; for example,
            // company 3 and vehicle "V100" give "3_V100".
            base.DbContext.Execute(sql, new { Empresa = filtro.Empresa, Veiculo = filtro.Veiculo, IdIntegracaoWeb = filtro.Empresa.ToString() + "_" + filtro.Veiculo });
        }

        /// <summary>
        /// filtro is bound directly, so its Empresa and Veiculo properties supply :Empresa and
        /// :Veiculo. The web price columns and the portal-ignore flag are not reset.
        /// </summary>
        public void LimparIntegracaoWeb(ProcuraVeiculoResult filtro)
        {
            // This resets every sync date, id and photo status, which makes the vehicle count as
            // never synced in the available-for-sale listing.
            var sql = @" UPDATE VEI_VEICULO_INTEGRACAO SET 
                                    DTA_ULTIMA_INTEGRACAO_WEB = null,
                                    ID_INTEGRACAO_WEB     = null,
                                    ID_FOTO_FRENTE        = null,
                                    ID_FOTO_TRASEIRA      = null,
                                    ID_FOTO_LATERAL       = null,
                                    ID_FOTO_INTERNA       = null,
                                    STATUS_FOTO_FRENTE    = null,
                                    STATUS_FOTO_TRASEIRA  = null,
                                    STATUS_FOTO_LATERAL   = null,
                                    STATUS_FOTO_INTERNA   = null
                          WHERE EMPRESA = :Empresa  and VEICULO = :Veiculo ";
            // Clearing ID_INTEGRACAO_WEB also removes the vehicle from the unavailable listing,
            // which requires that id.
            base.DbContext.Execute(sql, filtro);
        }

        /// <summary>
        /// Looks up options by filtro.Chassi alone, through a new VeiOpcionalModeloModulo and
        /// outside any caller transaction; the other filtro fields are ignored.
        /// </summary>
        public List<OpcionalModel> ObterOpcionaisModelo(ProcuraVeiculoResult filtro)
        {
            List<VeiOpcionaisVeiculoSimplesModel> lstOpcionaisModelo = new VeiOpcionalModeloModulo().ObterOpcionaisVeiculoPorChassi(filtro.Chassi);

            List<OpcionalModel> lstOpcionaisModeloDTO = new List<OpcionalModel>();

            // The result is copied field by field into the transfer model; an empty chassi result
            // produces an empty list.
            foreach (VeiOpcionaisVeiculoSimplesModel opc in lstOpcionaisModelo)
            {
                // Only the description and OpcionalPub are carried over, with OpcionalPub filling
                // Opcional.
                lstOpcionaisModeloDTO.Add(new OpcionalModel()
                {
                    DesOpcional = opc.Descricao,
                    Opcional = opc.OpcionalPub

                });
            }



            return lstOpcionaisModeloDTO;
        }

        /// <summary>
        /// Overwrites only DES_VEICULO, a column the receiving update also writes along with many
        /// others. Nothing is logged, and the row count is not checked.
        /// </summary>
        public void AtualizarDescricaoVeiculo(VeiVeiculoBaseModel model, string descricao, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE VEI_VEICULO SET 
                               DES_VEICULO = :descricao 
                         WHERE EMPRESA = :Empresa 
                           AND VEICULO = :Veiculo";

            // Empresa and Veiculo are projected from model, so their names match the :Empresa and
            // :Veiculo placeholders.
            DbContext.Execute(sql, new {  model.Empresa, model.Veiculo, descricao}, transaction: transaction);
        }

        /// <summary>
        /// Follows the same pattern as AtualizarDescricaoVeiculo, for FORMA_AQUISICAO, a column the
        /// receiving update leaves untouched.
        /// </summary>
        public void AtualizarFormaAquisicao(VeiVeiculoBaseModel model, string formaAquisicao, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE VEI_VEICULO 
                                  SET FORMA_AQUISICAO = :formaAquisicao
                                WHERE EMPRESA = :Empresa
                                  AND VEICULO = :Veiculo";

            DbContext.Execute(sql, new { model.Empresa, model.Veiculo, formaAquisicao}, transaction: transaction);
        }


        /// <summary>
        /// Sets just the four tax flags that the receiving update also writes, so taxation can
        /// change without touching anything else on the row. Every placeholder is bound from the
        /// model's like-named properties.
        /// </summary>
        public void AtualizarDadosTributacaoVeiculo(DadosTributacaoVeiculoModel model, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE VEI_VEICULO SET 
                               TRIBUTA_VEICULO = :TributaVeiculo, 
                               TRIBUTA_FRETE = :TributaFrete, 
                               TRIBUTA_SEGURO = :TributaSeguro, 
                               TRIBUTA_OPCIONAIS = :TributaOpcionais
                         WHERE EMPRESA = :Empresa 
                           AND VEICULO = :Veiculo";
            DbContext.ExecuteCommand(sql, model, transaction);
        }
        /// <summary>
        /// Reads the same RESERVADO and DTA_FIM_RESERVA columns that the stock listings compare
        /// against the current time, along with who holds the reservation.
        /// </summary>
        public VeiVeiculoModel BuscaInformacoesReserva(string chassi)
        {
            // Only vehicles whose situation places them in stock ('E') are returned. The lookup is
            // by chassi alone across all companies.
            return base.DbContext.Obter<VeiVeiculoModel>(@" select VV.VEICULO Veiculo, 
                                      VV.CHASSI Chassi,
                                      VS.LOCALIZACAO,
                                      VV.RESERVADO Reservado,
                                      VV.EMPRESA_VENDEDOR_RESERVA EmpresaVendedorReserva,
                                      VV.REVENDA_VENDEDOR_RESERVA RevendaVendedorReserva,                              
                                      VV.VENDEDOR_RESERVA VendedorReserva,
                                      VV.DTA_RESERVA DtaReserva,
                                      VV.DTA_FIM_RESERVA DtaFimReserva,
                                      VV.EMPRESA Empresa, 
                                      VV.REVENDA_ORIGEM RevendaOrigem, 
                                      VV.DEPARTAMENTO Departamento 
                                 from VEI_VEICULO VV 
                              inner join VEI_SITUACAO VS on (VV.EMPRESA = VS.EMPRESA
                                                        and  VV.SITUACAO = VS.SITUACAO) 
                                 where VV.CHASSI = :chassi
                                   and VS.LOCALIZACAO = 'E' ", new { chassi });
        }

        /// <summary>
        /// Returns a used vehicle of the given company and chassi only when its entry invoice is a
        /// movement header whose status is not 'C'. Empresa and Chassi are read from
        /// identificadorRegistro, and the optional transaction lets the caller see invoice rows it
        /// has not yet committed.
        /// </summary>
        public VeiVeiculoModel ObterVeiculoNota(VeiVeiculoModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The entry invoice must exist in FAT_MOVIMENTO_CAPA under all six key parts and must
            // not have status 'C'. Only used vehicles ('U') are considered.
            string sql = @"select V.VEICULO, V.NUMERO_NOTA_NFENTRADA, V.SERIE_NOTA_NFENTRADA 
                      from VEI_VEICULO V 
                     inner join FAT_MOVIMENTO_CAPA C 
                       on (C.EMPRESA = V.EMPRESA_NFENTRADA and 
                           C.REVENDA = V.REVENDA_NFENTRADA and 
                           C.NUMERO_NOTA_FISCAL = V.NUMERO_NOTA_NFENTRADA and 
                           C.SERIE_NOTA_FISCAL = V.SERIE_NOTA_NFENTRADA and 
                           C.TIPO_TRANSACAO = V.TIPO_TRANSACAO_NFENTRADA and 
                           C.CONTADOR = V.CONTADOR_NFENTRADA) 
                     where V.EMPRESA = :Empresa
                       and V.CHASSI = :Chassi
                       and V.NOVO_USADO = 'U' 
                       and C.STATUS <> 'C' ";

            return DbContext.Obter<VeiVeiculoModel>(sql, identificadorRegistro, transaction);
        }

    }
}
