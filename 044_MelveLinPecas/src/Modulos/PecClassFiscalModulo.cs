/*
 * Reads and writes rows of the PEC_CLASS_FISCAL table through the inherited DbContext, binding
 * colon-prefixed SQL placeholders by name to properties of the object passed as parameters. A row
 * is identified by CLASSIFICACAO together with COD_SEGMENTO_NCM. The full-row selects alias every
 * column to a PecClassFiscalModel property name so the result can be mapped onto the model. Two
 * methods only configure and execute SelRegistro pickers over the table.
 * AtualizaClassFiscalVeiculo loads a vehicle through VeiVeiculoModulo and overlays its tax
 * percentages with values from a matching row, choosing import or national columns by the
 * vehicle's origin.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos {
    /// <summary>
    /// Holds no fields of its own, so every method runs its own statement through DbContext.
    /// Several of them repeat the same column-to-property alias list, and a new column has to be
    /// added to each copy.
    /// </summary>
    public class PecClassFiscalModulo : BaseModulo, IPecClassFiscalModulo {
        /// <summary>
        /// Loads the whole table with no filter and no ORDER BY, so row order is whatever the
        /// database returns. The empty anonymous object is passed because the statement has no
        /// placeholders.
        /// </summary>
        public List<PecClassFiscalModel> ObterListaPecClassFiscal() {
            string sql = @"SELECT
							CLASSIFICACAO Classificacao,
							MONOFASICA Monofasica,
							DTA_ALTERACAO DtaAlteracao,
							BASE_PIS_NAC BasePisNac,
							BASE_COFINS_NAC BaseCofinsNac,
							ALIQ_PIS_IMP AliqPisImp,
							ALIQ_COFINS_IMP AliqCofinsImp,
							ALIQ_IPI_IMP AliqIpiImp,
							ALIQ_IPI_NAC AliqIpiNac,
							IMPOSTO_IMPORTACAO ImpostoImportacao,
							CALCULA_IPI CalculaIpi,
							ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
							BASE_PIS_IMP BasePisImp,
							BASE_COFINS_IMP BaseCofinsImp,
							UTILIZACAO_NCM UtilizacaoNcm,
							PCT_ICMS_DENTRO_UF PctIcmsDentroUf,
							PCT_RETENCAO_PIS PctRetencaoPis,
							PCT_RETENCAO_COFINS PctRetencaoCofins,
							CODIGO_EXTARIFARIO_1 CodigoExtarifario1,
							PCT_IPI_EXTARIFARIO_1 PctIpiExtarifario1,
							CODIGO_EXTARIFARIO_2 CodigoExtarifario2,
							PCT_IPI_EXTARIFARIO_2 PctIpiExtarifario2,
							CODIGO_EXTARIFARIO_3 CodigoExtarifario3,
							PCT_IPI_EXTARIFARIO_3 PctIpiExtarifario3,
							CEST Cest,
							TIPO_CATEGORIA TipoCategoria,
							COD_SEGMENTO_NCM CodSegmentoNcm,
							CODIGO_TRIBUTACAO_SAIDA CodigoTributacaoSaida,
							CODIGO_TRIBUTACAO_ENTRADA CodigoTributacaoEntrada
						FROM
							PEC_CLASS_FISCAL";

            return DbContext.ObterLista<PecClassFiscalModel>(sql, new { });
        }

        /// <summary>
        /// Looks up one row by its composite key. The Classificacao and CodSegmentoNcm properties
        /// of identificadorRegistro feed the two placeholders, so both must be set for the intended
        /// row to match.
        /// </summary>
        public PecClassFiscalModel ObterRegistroPecClassFiscal(PecClassFiscalBaseModel identificadorRegistro) {
            string sql = @"SELECT CLASSIFICACAO Classificacao,
					MONOFASICA Monofasica,
					DTA_ALTERACAO DtaAlteracao,
					BASE_PIS_NAC BasePisNac,
					BASE_COFINS_NAC BaseCofinsNac,
					ALIQ_PIS_IMP AliqPisImp,
					ALIQ_COFINS_IMP AliqCofinsImp,
					ALIQ_IPI_IMP AliqIpiImp,
					ALIQ_IPI_NAC AliqIpiNac,
					IMPOSTO_IMPORTACAO ImpostoImportacao,
					CALCULA_IPI CalculaIpi,
					ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
					BASE_PIS_IMP BasePisImp,
					BASE_COFINS_IMP BaseCofinsImp,
					UTILIZACAO_NCM UtilizacaoNcm,
					PCT_ICMS_DENTRO_UF PctIcmsDentroUf,
					PCT_RETENCAO_PIS PctRetencaoPis,
					PCT_RETENCAO_COFINS PctRetencaoCofins,
					CODIGO_EXTARIFARIO_1 CodigoExtarifario1,
					PCT_IPI_EXTARIFARIO_1 PctIpiExtarifario1,
					CODIGO_EXTARIFARIO_2 CodigoExtarifario2,
					PCT_IPI_EXTARIFARIO_2 PctIpiExtarifario2,
					CODIGO_EXTARIFARIO_3 CodigoExtarifario3,
					PCT_IPI_EXTARIFARIO_3 PctIpiExtarifario3,
					CEST Cest,
					TIPO_CATEGORIA TipoCategoria,
					COD_SEGMENTO_NCM CodSegmentoNcm,
					CODIGO_TRIBUTACAO_SAIDA CodigoTributacaoSaida,
					CODIGO_TRIBUTACAO_ENTRADA CodigoTributacaoEntrada FROM PEC_CLASS_FISCAL WHERE CLASSIFICACAO = :Classificacao
					AND COD_SEGMENTO_NCM = :CodSegmentoNcm";

            return DbContext.Obter<PecClassFiscalModel>(sql, identificadorRegistro);
        }

        /// <summary>
        /// Inserts one row from the model's properties, each placeholder bound to the property of
        /// the same name. The column list and the VALUES list must stay in matching order, because
        /// a swap would silently store values in the wrong columns.
        /// </summary>
        public string CriaRegistroPecClassFiscal(PecClassFiscalModel registro) {
            string sql = @"INSERT INTO PEC_CLASS_FISCAL (CLASSIFICACAO,
					MONOFASICA,
					DTA_ALTERACAO,
					BASE_PIS_NAC,
					BASE_COFINS_NAC,
					ALIQ_PIS_IMP,
					ALIQ_COFINS_IMP,
					ALIQ_IPI_IMP,
					ALIQ_IPI_NAC,
					IMPOSTO_IMPORTACAO,
					CALCULA_IPI,
					ALIQ_MAJORACAO_COFINS,
					BASE_PIS_IMP,
					BASE_COFINS_IMP,
					UTILIZACAO_NCM,
					PCT_ICMS_DENTRO_UF,
					PCT_RETENCAO_PIS,
					PCT_RETENCAO_COFINS,
					CODIGO_EXTARIFARIO_1,
					PCT_IPI_EXTARIFARIO_1,
					CODIGO_EXTARIFARIO_2,
					PCT_IPI_EXTARIFARIO_2,
					CODIGO_EXTARIFARIO_3,
					PCT_IPI_EXTARIFARIO_3,
					CEST,
					TIPO_CATEGORIA,
					COD_SEGMENTO_NCM,
					CODIGO_TRIBUTACAO_SAIDA,
					CODIGO_TRIBUTACAO_ENTRADA) VALUES (:Classificacao,
					:Monofasica,
					:DtaAlteracao,
					:BasePisNac,
					:BaseCofinsNac,
					:AliqPisImp,
					:AliqCofinsImp,
					:AliqIpiImp,
					:AliqIpiNac,
					:ImpostoImportacao,
					:CalculaIpi,
					:AliqMajoracaoCofins,
					:BasePisImp,
					:BaseCofinsImp,
					:UtilizacaoNcm,
					:PctIcmsDentroUf,
					:PctRetencaoPis,
					:PctRetencaoCofins,
					:CodigoExtarifario1,
					:PctIpiExtarifario1,
					:CodigoExtarifario2,
					:PctIpiExtarifario2,
					:CodigoExtarifario3,
					:PctIpiExtarifario3,
					:Cest,
					:TipoCategoria,
					:CodSegmentoNcm,
					:CodigoTributacaoSaida,
					:CodigoTributacaoEntrada)";

            // Execute's affected-row count decides the message, so the caller gets a status string
            // rather than a count. Zero rows gives the failure text instead of an exception.
            if (DbContext.Execute(sql, registro) > 0) {
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Can change the key columns themselves. The SET values come from registro, while the row
        /// to change is found through the OriginalClassificacao and OriginalCodSegmentoNcm
        /// placeholders, taken from the identifier passed separately.
        /// </summary>
        public string AlteraRegistroPecClassFiscal(PecClassFiscalModel registro, PecClassFiscalBaseModel identificadorRegistro) {
            string sql = @"UPDATE PEC_CLASS_FISCAL SET CLASSIFICACAO = :Classificacao,
					MONOFASICA = :Monofasica,
					DTA_ALTERACAO = :DtaAlteracao,
					BASE_PIS_NAC = :BasePisNac,
					BASE_COFINS_NAC = :BaseCofinsNac,
					ALIQ_PIS_IMP = :AliqPisImp,
					ALIQ_COFINS_IMP = :AliqCofinsImp,
					ALIQ_IPI_IMP = :AliqIpiImp,
					ALIQ_IPI_NAC = :AliqIpiNac,
					IMPOSTO_IMPORTACAO = :ImpostoImportacao,
					CALCULA_IPI = :CalculaIpi,
					ALIQ_MAJORACAO_COFINS = :AliqMajoracaoCofins,
					BASE_PIS_IMP = :BasePisImp,
					BASE_COFINS_IMP = :BaseCofinsImp,
					UTILIZACAO_NCM = :UtilizacaoNcm,
					PCT_ICMS_DENTRO_UF = :PctIcmsDentroUf,
					PCT_RETENCAO_PIS = :PctRetencaoPis,
					PCT_RETENCAO_COFINS = :PctRetencaoCofins,
					CODIGO_EXTARIFARIO_1 = :CodigoExtarifario1,
					PCT_IPI_EXTARIFARIO_1 = :PctIpiExtarifario1,
					CODIGO_EXTARIFARIO_2 = :CodigoExtarifario2,
					PCT_IPI_EXTARIFARIO_2 = :PctIpiExtarifario2,
					CODIGO_EXTARIFARIO_3 = :CodigoExtarifario3,
					PCT_IPI_EXTARIFARIO_3 = :PctIpiExtarifario3,
					CEST = :Cest,
					TIPO_CATEGORIA = :TipoCategoria,
					COD_SEGMENTO_NCM = :CodSegmentoNcm,
					CODIGO_TRIBUTACAO_SAIDA = :CodigoTributacaoSaida,
					CODIGO_TRIBUTACAO_ENTRADA = :CodigoTributacaoEntrada WHERE CLASSIFICACAO = :OriginalClassificacao
					AND COD_SEGMENTO_NCM = :OriginalCodSegmentoNcm";

            // PecClassFiscalUpdateModel is the single parameter object here, so it has to expose
            // both the new-value property names and the Original* names. A count of zero means no
            // row had the original key.
            if (DbContext.Execute(sql, new PecClassFiscalUpdateModel(registro, identificadorRegistro)) > 0) {
                return "Registro atualizado com sucesso";
            }

            return "Nenhum registro foi atualizado";
        }

        /// <summary>
        /// Builds a lookup over rows whose UTILIZACAO_NCM is 'V' or 'A'. The twelve headers in
        /// Colunas line up one-to-one, in order, with the twelve selected columns, so the SELECT
        /// and the header array change together.
        /// </summary>
        public SelRegistro SelRegistroNCM(SelRegistroNCMRequest pFiltro, bool multiplaEscolha = false) {
            var selRegistro = new SelRegistro();
            selRegistro.fCampoChave = "NCM";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new string[] { "NCM", "SegmentoNCM", "Base Pis Imp.", "Aliq.Pis Imp.", "Base Cofins Imp.", "Aliq.Cofins Imp.", "Aliq.IPI Imp.", "% II", "Base Pis Nac.", "Base Cofins Nac.", "Aliq.IPI Nac.", "% Aliq.Major.Cofins" };
            selRegistro.fCommandText = @"select CLASSIFICACAO, 
                                          COD_SEGMENTO_NCM,    
                                          BASE_PIS_IMP,        
                                          ALIQ_PIS_IMP,        
                                          BASE_COFINS_IMP,     
                                          ALIQ_COFINS_IMP,     
                                         ALIQ_IPI_IMP,        
                                          IMPOSTO_IMPORTACAO,  
                                          BASE_PIS_NAC,        
                                          BASE_COFINS_NAC,     
                                          ALIQ_IPI_NAC,         
                                          ALIQ_MAJORACAO_COFINS 
                                    from PEC_CLASS_FISCAL      
                                    where UTILIZACAO_NCM in ('V','A') ";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            // execute runs only after every setting is in place, including the previously chosen
            // keys from pFiltro.Selecionados. The same configured object is then handed back to
            // the caller.
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Produces the vehicle's tax values by starting from what the vehicle record already holds
        /// and replacing them with values from the matching classification row when one is found.
        /// </summary>
        public AtualizaClassFiscalVeiculoResult AtualizaClassFiscalVeiculo(AtualizaClassFiscalVeiculoRequest request) {
            var result = new AtualizaClassFiscalVeiculoResult();

            VeiVeiculoModulo _VeiModulo = new VeiVeiculoModulo();
            // A fresh VeiVeiculoModulo is created for each call. The vehicle it returns supplies
            // both the default values and the origin flag that chooses which columns apply.
            VeiVeiculoModel veiculo = _VeiModulo.ObterVeiculo(request.Empresa, request.Veiculo);

            string sqlClassFiscal = @"SELECT 
						CLASSIFICACAO Classificacao,
						MONOFASICA Monofasica,
						DTA_ALTERACAO DtaAlteracao,
						BASE_PIS_NAC BasePisNac,
						BASE_COFINS_NAC BaseCofinsNac,
						ALIQ_PIS_IMP AliqPisImp,
						ALIQ_COFINS_IMP AliqCofinsImp,
						ALIQ_IPI_IMP AliqIpiImp,
						ALIQ_IPI_NAC AliqIpiNac,
						IMPOSTO_IMPORTACAO ImpostoImportacao,
						CALCULA_IPI CalculaIpi,
						ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
						BASE_PIS_IMP BasePisImp,
						BASE_COFINS_IMP BaseCofinsImp,
						UTILIZACAO_NCM UtilizacaoNcm,
						PCT_ICMS_DENTRO_UF PctIcmsDentroUf,
						PCT_RETENCAO_PIS PctRetencaoPis,
						PCT_RETENCAO_COFINS PctRetencaoCofins,
						CODIGO_EXTARIFARIO_1 CodigoExtarifario1,
						PCT_IPI_EXTARIFARIO_1 PctIpiExtarifario1,
						CODIGO_EXTARIFARIO_2 CodigoExtarifario2,
						PCT_IPI_EXTARIFARIO_2 PctIpiExtarifario2,
						CODIGO_EXTARIFARIO_3 CodigoExtarifario3,
						PCT_IPI_EXTARIFARIO_3 PctIpiExtarifario3,
						CEST Cest,
						TIPO_CATEGORIA TipoCategoria,
						COD_SEGMENTO_NCM CodSegmentoNcm,
						CODIGO_TRIBUTACAO_SAIDA CodigoTributacaoSaida,
						CODIGO_TRIBUTACAO_ENTRADA CodigoTributacaoEntrada
					FROM PEC_CLASS_FISCAL
						where CLASSIFICACAO = :PosicaoFiscal ";

            // The segment condition is appended only when the request carries a non-empty
            // CodSegmentoNcm. Without it, any segment of the classification can match. The request
            // object itself is the parameter source, so its PosicaoFiscal property feeds
            // :PosicaoFiscal.
            if (!string.IsNullOrEmpty(request.CodSegmentoNcm))
                sqlClassFiscal += " and COD_SEGMENTO_NCM = :CodSegmentoNcm ";

            PecClassFiscalModel classFiscal = DbContext.Obter<PecClassFiscalModel>(sqlClassFiscal, request);

            // Valores Padrão
            result.PctPisImporta = veiculo.PctPisImporta;
            // Each of these defaults stays in the result unless the branches below overwrite it.
            result.PctCofinsImporta = veiculo.PctCofinsImporta;
            result.PctBasePis = veiculo.PctBasePis;
            result.PctBaseCofins = veiculo.PctBaseCofins;
            result.PctImpostoImportacao = veiculo.PctImpostoImportacao;
            result.AliquotaIpi = veiculo.AliquotaIpi;
            result.AliqMajoracaoCofins = veiculo.AliqMajoracaoCofins;

            // Cest and TributaVeiculo also start from the vehicle and are replaced only under the
            // separate conditions after the origin branch.
            result.Cest = veiculo.Cest;
            result.TributaVeiculo = veiculo.TributaVeiculo;

            //Sincronismo
            if (classFiscal != null) {
                // Origin 'I' replaces all seven percentages with the import columns. Any other
                // origin replaces only the PIS base, the COFINS base and the IPI rate, taken from
                // the national columns, and keeps the vehicle's import percentages and COFINS
                // increase. A null column still overwrites the vehicle value with null.
                if (veiculo.OrigemVeiculo == 'I') { //Origem Importado
                    result.PctPisImporta = ToDouble(classFiscal.AliqPisImp);
                    result.PctCofinsImporta = ToDouble(classFiscal.AliqCofinsImp);
                    result.PctBasePis = ToDouble(classFiscal.BasePisImp);
                    result.PctBaseCofins = ToDouble(classFiscal.BaseCofinsImp);
                    result.PctImpostoImportacao = ToDouble(classFiscal.ImpostoImportacao);
                    // Unlike its neighbours, a null IPI rate becomes 0 rather than null. For
                    // example, an imported vehicle with an IPI rate of 10 and a row with no
                    // ALIQ_IPI_IMP ends with AliquotaIpi 0, not 10.
                    result.AliquotaIpi = ToDouble(classFiscal.AliqIpiImp) ?? 0;
                    result.AliqMajoracaoCofins = ToDouble(classFiscal.AliqMajoracaoCofins);
                }
                else {
                    result.PctBasePis = ToDouble(classFiscal.BasePisNac);
                    result.PctBaseCofins = ToDouble(classFiscal.BaseCofinsNac);
                    result.AliquotaIpi = ToDouble(classFiscal.AliqIpiNac) ?? 0;
                }

                // The vehicle's own CEST takes precedence. The row's CEST is used only when the
                // vehicle has none.
                if (veiculo.Cest == null)
                    result.Cest = classFiscal.Cest;

                // The row's output tax code always wins whenever it is present, cast to int,
                // regardless of the vehicle's value.
                if (classFiscal.CodigoTributacaoSaida != null)
                    result.TributaVeiculo = (int)classFiscal.CodigoTributacaoSaida;
            }

            return result;
        }

        /// <summary>
        /// Keeps null as null so the absence of a value survives the conversion from decimal to
        /// double. For example, 1.65m becomes 1.65, and null stays null.
        /// </summary>
        private double? ToDouble(decimal? valor) {
            if (valor == null)
                return null;
            return Convert.ToDouble(valor);
        }

        /// <summary>
        /// Builds a single-choice picker over every row, ordered by CLASSIFICACAO, with no
        /// UTILIZACAO_NCM filter, unlike SelRegistroNCM. fChaveTipoString is false, and the
        /// thirteen headers follow the thirteen selected columns in the same order.
        /// </summary>
        public SelRegistro SelRegistroNcmImpostos(SelRegistroNcmImpostosRequest filtro) {
            string sqlClassificacao = @"select
                                CLASSIFICACAO,
                                COD_SEGMENTO_NCM,
                                BASE_PIS_NAC,
                                BASE_COFINS_NAC,
                                BASE_PIS_IMP,
                                ALIQ_PIS_IMP,
                                BASE_COFINS_IMP,
                                ALIQ_COFINS_IMP,
                                ALIQ_IPI_NAC,
                                ALIQ_IPI_IMP,
                                IMPOSTO_IMPORTACAO,
                                CALCULA_IPI,
                                ALIQ_MAJORACAO_COFINS
                            from
                                PEC_CLASS_FISCAL
                            order by
                                CLASSIFICACAO";

            var selRegistro = new SelRegistro();
            selRegistro.fCampoChave = "NCM";
            selRegistro.fCaption = "Selecione um Registro";
            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new string[] { "NCM", "Segmento NCM", "Base Pis Nac.", "'Base Cofins Nac.", "Base Pis Imp.", "Aliq.Pis Imp.", "Base Cofins Imp.", "Aliq.Cofins Imp.", "'Aliq. IPI Nac.", "Aliq. IPI Imp.", "Imposto Importação", "Calcula IPI", "% Aliq. Majoração Cofins" };
            selRegistro.fCommandText = sqlClassificacao;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = filtro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Verifica se o NCM está presente na tabela PEC_CLASS_FISCAL
        /// </summary>
        public bool NcmValido(int classificacao, int codSegmentoNcm, IDbTransaction transaction = null) {
            // Only the existence of a row matters. A non-null scalar means some row has this
            // classification and segment. The optional transaction lets the check run inside a
            // caller's ongoing transaction.
            string sql = @"SELECT
									CLASSIFICACAO
								FROM
									PEC_CLASS_FISCAL
								WHERE
									CLASSIFICACAO = :Classificacao
									AND COD_SEGMENTO_NCM = :CodSegmentoNcm";

            return DbContext.ObterScalar<int?>(sql, new { Classificacao = classificacao, CodSegmentoNcm = codSegmentoNcm }, transaction) != null;
        }

        /// <summary>
        /// Verifica se o NCM está presente na tabela PEC_CLASS_FISCAL.
        /// Lança um BeltaroParametrosRequestInvalidos para ser tratado
        /// </summary>
        public void ValidaNCMImpostosCodSgmentoNCM(int classificacao, int codSegmentoNcm, IDbTransaction transaction = null) {
            // Throws with a user-facing message when the pair is absent and returns normally
            // otherwise, so callers can use it as a guard before writing.
            if (!NcmValido(classificacao, codSegmentoNcm, transaction))
                throw new BeltaroParametrosRequestInvalidos("NCM não encontrado no cadastro.\r\nFavor informar um NCM válido.");
        }

        /// <summary>
        /// Filters by classification alone, ignoring segment and usage. When several segments share
        /// a classification, the SQL has no ORDER BY to decide which row comes back.
        /// </summary>
        public PecClassFiscalModel RetornaClassificacaoFiscalVeiculo(long posicaoFiscal) {
            string sqlClassificacaoFiscal = @"SELECT 
						CLASSIFICACAO Classificacao,
						MONOFASICA Monofasica,
						DTA_ALTERACAO DtaAlteracao,
						BASE_PIS_NAC BasePisNac,
						BASE_COFINS_NAC BaseCofinsNac,
						ALIQ_PIS_IMP AliqPisImp,
						ALIQ_COFINS_IMP AliqCofinsImp,
						ALIQ_IPI_IMP AliqIpiImp,
						ALIQ_IPI_NAC AliqIpiNac,
						IMPOSTO_IMPORTACAO ImpostoImportacao,
						CALCULA_IPI CalculaIpi,
						ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
						BASE_PIS_IMP BasePisImp,
						BASE_COFINS_IMP BaseCofinsImp,
						UTILIZACAO_NCM UtilizacaoNcm,
						PCT_ICMS_DENTRO_UF PctIcmsDentroUf,
						PCT_RETENCAO_PIS PctRetencaoPis,
						PCT_RETENCAO_COFINS PctRetencaoCofins,
						CODIGO_EXTARIFARIO_1 CodigoExtarifario1,
						PCT_IPI_EXTARIFARIO_1 PctIpiExtarifario1,
						CODIGO_EXTARIFARIO_2 CodigoExtarifario2,
						PCT_IPI_EXTARIFARIO_2 PctIpiExtarifario2,
						CODIGO_EXTARIFARIO_3 CodigoExtarifario3,
						PCT_IPI_EXTARIFARIO_3 PctIpiExtarifario3,
						CEST Cest,
						TIPO_CATEGORIA TipoCategoria,
						COD_SEGMENTO_NCM CodSegmentoNcm,
						CODIGO_TRIBUTACAO_SAIDA CodigoTributacaoSaida,
						CODIGO_TRIBUTACAO_ENTRADA CodigoTributacaoEntrada
					FROM PEC_CLASS_FISCAL
						where CLASSIFICACAO = :PosicaoFiscal ";
            PecClassFiscalModel pecClassFiscal = DbContext.Obter<PecClassFiscalModel>(sqlClassificacaoFiscal, new { PosicaoFiscal = posicaoFiscal });
            return pecClassFiscal;
        }

        public PecClassFiscalModel RetornaClassificacaoFiscalUtilizandoSegmento(long posicaoFiscal, int? segmentoNcm, IDbTransaction transaction = null) {
            // A null segment becomes 1 before the query runs. For example, segment null with
            // position P queries segment 1 of P. Because of this, the COALESCE in the SQL never
            // actually receives null from this method.
            if (segmentoNcm == null)
                segmentoNcm = 1;

            // Unlike the picker in SelRegistroNCM, only rows with UTILIZACAO_NCM equal to 'V'
            // qualify here. A row marked 'A' is never returned by this method.
            string sqlClassificacaoFiscal = @"SELECT 
						CLASSIFICACAO Classificacao,
						MONOFASICA Monofasica,
						DTA_ALTERACAO DtaAlteracao,
						BASE_PIS_NAC BasePisNac,
						BASE_COFINS_NAC BaseCofinsNac,
						ALIQ_PIS_IMP AliqPisImp,
						ALIQ_COFINS_IMP AliqCofinsImp,
						ALIQ_IPI_IMP AliqIpiImp,
						ALIQ_IPI_NAC AliqIpiNac,
						IMPOSTO_IMPORTACAO ImpostoImportacao,
						CALCULA_IPI CalculaIpi,
						ALIQ_MAJORACAO_COFINS AliqMajoracaoCofins,
						BASE_PIS_IMP BasePisImp,
						BASE_COFINS_IMP BaseCofinsImp,
						UTILIZACAO_NCM UtilizacaoNcm,
						PCT_ICMS_DENTRO_UF PctIcmsDentroUf,
						PCT_RETENCAO_PIS PctRetencaoPis,
						PCT_RETENCAO_COFINS PctRetencaoCofins,
						CODIGO_EXTARIFARIO_1 CodigoExtarifario1,
						PCT_IPI_EXTARIFARIO_1 PctIpiExtarifario1,
						CODIGO_EXTARIFARIO_2 CodigoExtarifario2,
						PCT_IPI_EXTARIFARIO_2 PctIpiExtarifario2,
						CODIGO_EXTARIFARIO_3 CodigoExtarifario3,
						PCT_IPI_EXTARIFARIO_3 PctIpiExtarifario3,
						CEST Cest,
						TIPO_CATEGORIA TipoCategoria,
						COD_SEGMENTO_NCM CodSegmentoNcm,
						CODIGO_TRIBUTACAO_SAIDA CodigoTributacaoSaida,
						CODIGO_TRIBUTACAO_ENTRADA CodigoTributacaoEntrada
					FROM PEC_CLASS_FISCAL
						where CLASSIFICACAO = :posicaoFiscal 
						  and UTILIZACAO_NCM = 'V'
                     and COD_SEGMENTO_NCM = COALESCE( :segmentoNcm, 1 )";

            // The anonymous object's property names, posicaoFiscal and segmentoNcm, match the
            // lowercase placeholders exactly. The optional transaction is passed through so the
            // read can join a caller's unit of work.
            return DbContext.Obter<PecClassFiscalModel>(sqlClassificacaoFiscal, new { posicaoFiscal, segmentoNcm }, transaction);
        }
    }
}
