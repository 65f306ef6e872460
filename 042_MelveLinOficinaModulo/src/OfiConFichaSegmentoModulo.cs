/*
 * Looks up vehicle records by chassis and filter fields, and maps the query results into DTO
 * objects for a front end. Every method builds its SQL as text and runs it through
 * Conexao.GetInstance().GetData, reading only the first table of the returned DataSet. Text values
 * are passed through TratarAspas before they are embedded in the SQL. GetFichaSegmentoResultado
 * searches for candidate vehicles and GetModeloVeiculo lists the models. AbrirResultado then loads
 * one chosen chassis by calling each section getter in turn with the same filter. No state is kept
 * between calls, so each getter can also be called on its own.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Declares no fields. Each method works only from its arguments and the shared Conexao
    /// instance, and builds a new SQL string on every call.
    /// </summary>
    public class OfiConFichaSegmentoModulo
    {
        // Buscar o resultado da consulta
        public IEnumerable<FiltroConsultaModelResultado> GetFichaSegmentoResultado(FiltroConsultaModel filtro, bool retornaNull = false, bool pesqPlacaAtualAnterior = false)
        {
            // Each entry is one complete condition. They are joined with " and " after the FROM
            // clause has been built, so an entry may only use aliases whose join the later code
            // adds under the same test.
            List<string> where = new List<string>();

            #region Condicao de where

            // Whitespace-only input counts as absent, so it adds no chassis condition.
            if (!string.IsNullOrWhiteSpace(filtro.EdtChassiCon))
            {
                // A value of exactly 17 characters is compared with =. Any other length becomes a
                // substring match. For example, "9BW123" produces OFS.CHASSI like '%9BW123%',
                // while a 17-character value must match the whole column.
                if (filtro.EdtChassiCon.Length != 17)
                {
                    where.Add(" OFS.CHASSI like '%" + TratarAspas(filtro.EdtChassiCon) + "%' ");
                }
                else
                {
                    where.Add(" OFS.CHASSI ='" + TratarAspas(filtro.EdtChassiCon) + "' ");
                }
            }

            // The identification is always a substring match, whatever its length.
            if (!string.IsNullOrWhiteSpace(filtro.edtIdentificacao))
            {
                where.Add(" OFS.IDENTIFICACAO like '%" + TratarAspas(filtro.edtIdentificacao) + "%' ");
            }

            // In combined-plate mode, a row matches on either its current plate or its previous
            // plate. The condition is added only when both fields are filled; if one is blank, no
            // plate condition is added at all.
            if (pesqPlacaAtualAnterior)
            {
                if (!string.IsNullOrWhiteSpace(filtro.EdtPlacaCon) && !string.IsNullOrWhiteSpace(filtro.PlacaAnt))
                {
                    where.Add($" ((OFS.PLACA = '{TratarAspas(filtro.EdtPlacaCon)}') OR (OFS.PLACA_ANTERIOR = '{TratarAspas(filtro.PlacaAnt)}'))");
                }
            }
            else
            {
                // In separate mode, each plate field adds its own condition and the two are ANDed.
                // With both filled, a row must have that current plate and that previous plate
                // together.
                if (!string.IsNullOrWhiteSpace(filtro.EdtPlacaCon))
                {
                    where.Add(" OFS.PLACA = '" + TratarAspas(filtro.EdtPlacaCon) + "' ");
                }

                if (!string.IsNullOrWhiteSpace(filtro.PlacaAnt))
                {
                    where.Add(" OFS.PLACA_ANTERIOR = '" + TratarAspas(filtro.PlacaAnt) + "'");
                }
            }

            // The model description is turned into a MODELO code by a subquery scoped to
            // Par_Empresa. A description with no match in VEI_MODELO makes the comparison null, so
            // no row passes.
            if (!string.IsNullOrWhiteSpace(filtro.cbxModeloVeiculoCon))
            {
                where.Add($" OFS.MODELO =  (select MODELO from VEI_MODELO " +
                          $" where EMPRESA = {filtro.Par_Empresa} " +
                          $" and DES_MODELO = '{TratarAspas(filtro.cbxModeloVeiculoCon)}') ");
            }

            if (filtro.EdtAnoFabricacaoCon != null)
            {
                where.Add($" OFS.ANO_FABRICACAO = {filtro.EdtAnoFabricacaoCon.Value} ");
            }

            if (filtro.EdtAnoModeloCon != null)
            {
                where.Add($" OFS.ANO_MODELO = {filtro.EdtAnoModeloCon}");
            }

            if (filtro.edtCliente != null && filtro.edtCliente.Value != 0)
            {
                where.Add($" OFP.CLIENTE = {filtro.edtCliente} ");
            }
            else if (!string.IsNullOrWhiteSpace(filtro.edtNomeCliente))
            {
                where.Add(" OFP.CLIENTE in (select CLIENTE from FAT_CLIENTE " +
                          " where NOME like '" + TratarAspas(filtro.edtNomeCliente) + "%') ");
            }

            if (filtro.edtCliente != null || !string.IsNullOrWhiteSpace(filtro.edtNomeCliente))
            {
                // Only the character '0' restricts results to owner rows flagged 'S' as current.
                // Any other value keeps past owners too, which can return one row per owner of the
                // same chassis.
                if (filtro.radProprietario == '0')
                {
                    where.Add(" OFP.PROPRIETARIO_ATUAL = 'S' ");
                }
            }

            // The fleet code is considered only when a client code or name is present. Otherwise
            // edtFrota is ignored entirely.
            if (filtro.edtCliente != null || !string.IsNullOrWhiteSpace(filtro.edtNomeCliente))
            {
                // The fleet code is compared exactly and embedded as quoted text.
                if (!string.IsNullOrWhiteSpace(filtro.edtFrota))
                {
                    where.Add(" OFS.COD_FROTA = '" + TratarAspas(filtro.edtFrota) + "' ");
                }
            }

            if (filtro.edtNroOS != null)
            {
                where.Add($" OOS1.NRO_OS = {filtro.edtNroOS}");
            }

            if (filtro.edtNroNotaFiscal != null)
            {
                where.Add($" OFM.NUMERO_NOTA_FISCAL = {filtro.edtNroNotaFiscal} ");
            }

            //Evitar recuperar conteudo desnecessário
            where.Add(" (OFS.EXCLUIDO = 'N' or OFS.EXCLUIDO is null) ");

            #endregion

            // The base query always inner-joins model, colour and family. A record whose model,
            // colour or family row is missing in its own EMPRESA is therefore never returned. The
            // CONTRATO column is a scalar subquery that yields 'S' when the chassis has a
            // maintenance contract whose start is on or before now and whose end is null or on or
            // after now. Otherwise it yields null. DISTINCT keeps it to one row when several
            // contracts qualify. The current date is formatted by CNPUtils.DataPSql for the
            // database type that Conexao.BancoDados() reports.
            string selectSql = $@"
                            select OFS.EMPRESA,                                 
                            OFS.CHASSI,                                 
                            OFS.IDENTIFICACAO,
                            OFS.PLACA,                           
                            OFS.PLACA_ANTERIOR,
                            VF.MARCA,                          
                            OFS.MODELO,
                            OFS.ANO_FABRICACAO,
                            OFS.ANO_MODELO,
                            OFS.VEICULO_TEST_DRIVE,
                            OFS.DTA_PRIMEIRA_VENDA,
                            VC.DES_COR,
                            (select distinct 'S'
                               from OFI_CONTRATO_CHASSI OCC,
                                    OFI_CONTRATO_MANUTENCAO OCM 
                              where OCC.EMPRESA  = OCM.EMPRESA 
                                and OCC.REVENDA  = OCM.REVENDA 
                                and OCC.CONTRATO = OCM.CONTRATO 
                                and OCC.CHASSI   = OFS.CHASSI 
                                and OCM.DTA_INICIAL <= {CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados())} and(OCM.DTA_FINAL IS NULL OR OCM.DTA_FINAL >= {CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados())})) CONTRATO  from OFI_FICHA_SEGUIMENTO OFS inner join VEI_MODELO VM on VM.MODELO = OFS.MODELO and   VM.EMPRESA = OFS.EMPRESA 
                                 inner join VEI_COR VC on VC.COR = OFS.COR and VC.EMPRESA = OFS.EMPRESA    
                                 inner join VEI_FAMILIA VF on VF.FAMILIA = VM.FAMILIA and VF.EMPRESA = VM.EMPRESA ";

            if (filtro.edtCliente != null || !string.IsNullOrWhiteSpace(filtro.edtNomeCliente))
            {
                selectSql += @" inner join OFI_FICHA_PROPRIETARIO OFP on OFP.CHASSI = OFS.CHASSI ";
            }


            // Attendance and service-order tables are joined under the OA1/OOS1 aliases only for
            // an order-number search. A chassis with several orders matching that number yields
            // one row per match.
            if (filtro.edtNroOS != null)
            {
                selectSql += @"
                                 inner join OFI_ATENDIMENTO OA1 on OA1.CHASSI = OFS.CHASSI 
                                 inner join OFI_ORDEM_SERVICO OOS1 on OOS1.CONTATO = OA1.CONTATO 
                                 and OOS1.EMPRESA = OA1.EMPRESA 
                                 and OOS1.REVENDA = OA1.REVENDA ";
            }

            // A second, independently aliased attendance/order pair (OA2/OOS2) is joined for an
            // invoice search. This keeps it separate from OA1/OOS1 when both searches are active.
            if (filtro.edtNroNotaFiscal != null)
            {
                selectSql += @"
                                inner join OFI_ATENDIMENTO OA2 on OA2.CHASSI = OFS.CHASSI
                                inner join OFI_ORDEM_SERVICO OOS2 on OOS2.CONTATO = OA2.CONTATO
                                and OOS2.EMPRESA = OA2.EMPRESA
                                and OOS2.REVENDA = OA2.REVENDA
                                ";
            }

            if (filtro.edtNroNotaFiscal != null)
            {
                selectSql += @" inner join OFI_FICHA_MOVIMENTO OFM on OFM.CHASSI = OFS.CHASSI ";
            }

            // where[0] always exists, because the EXCLUIDO condition is added unconditionally at
            // the end of the region. With no filters, the query is just that condition.
            selectSql += " where " + where[0];

            // The remaining entries follow in the order they were added. For example, chassis and
            // current plate give "where chassis-condition and plate-condition and
            // excluded-condition".
            for (int i = 1; i < where.Count; i++)
            {
                selectSql += " and " + where[i];
            }

            // These restrictions are appended after the where list, so they are ANDed with it.
            // They apply only when the general-movement flag is off. They then limit the joined
            // attendance to the Par_Empresa/Par_Revenda of the filter.
            if (filtro.edtNroOS != null && !filtro.cbxMovimentoGeral)
            {
                selectSql += $" and OA1.EMPRESA = {filtro.Par_Empresa} and OA1.REVENDA = {filtro.Par_Revenda} ";
            }

            if (filtro.edtNroNotaFiscal != null && !filtro.cbxMovimentoGeral)
            {
                selectSql += $" and OA2.EMPRESA = {filtro.Par_Empresa} and OA2.REVENDA = {filtro.Par_Revenda} ";
            }

            // The vehicle code is resolved to chassis values through VEI_VEICULO for Par_Empresa.
            // The chassis must be among them. This is the only condition added outside the where
            // list besides the company/store restrictions.
            if (!string.IsNullOrWhiteSpace(filtro.EdtCodigoCon))
            {
                selectSql += $" and OFS.CHASSI IN (select CHASSI from VEI_VEICULO VV" +
                             $" where VV.EMPRESA = {filtro.Par_Empresa} " +
                             $" and VV.VEICULO = '{TratarAspas(filtro.EdtCodigoCon)}') ";
            }

            // Ordering by chassis keeps duplicate rows for one chassis (from owner, order or
            // invoice joins) next to each other.
            selectSql += " order by OFS.CHASSI ";

            // Only the first table of the DataSet is read. The query returns exactly one result
            // set.
            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            // When retornaNull is true, an empty result comes back as an empty list. When it is
            // false, the caller receives this exception instead.
            if (!retornaNull && CDS.Rows.Count == 0)
            {
                throw new Exception("Nenhum registro foi encontrado para as opções informadas.");
            }

            List<FiltroConsultaModelResultado> model = new List<FiltroConsultaModelResultado>();

            // A null DTA_PRIMEIRA_VENDA becomes an empty string through ToString and maps to null.
            // Otherwise the boxed value is unboxed as DateTime. CONTRATO is true only for the
            // literal 'S' that the subquery produces, so a null gives false.
            foreach (DataRow dr in CDS.Rows)
            {
                model.Add(new FiltroConsultaModelResultado()
                {
                    chassi = dr["CHASSI"].ToString(),
                    placa = dr["PLACA"].ToString(),
                    marca = dr["MARCA"].ToString(),
                    modelo = dr["MODELO"].ToString(),
                    identificacao = dr["IDENTIFICACAO"].ToString(),
                    ano_fabricacao = dr["ANO_FABRICACAO"].ToString().ToInt(),
                    ano_modelo = dr["ANO_MODELO"].ToString().ToInt(),
                    dta_primeira_venda = string.IsNullOrEmpty(dr["DTA_PRIMEIRA_VENDA"].ToString())
                      ? (DateTime?)null
                      : (DateTime?)dr["DTA_PRIMEIRA_VENDA"],
                    des_cor = dr["DES_COR"].ToString(),
                    contrato = dr["CONTRATO"].ToString() == "S"
                });
            }

            // The list preserves the chassis ordering of the query.
            return model;
        }

        // Méotodo para retornar os modelos de veículos para montagem do campo no front
        public IEnumerable<ModeloVeiculo> GetModeloVeiculo(int empresa)
        {
            // All models of the given company are listed, sorted by description, and the caller
            // supplies the company code.
            string selectSql = $@"
                            select MODELO,
                            DES_MODELO
                            from VEI_MODELO
                            where EMPRESA = {empresa.ToString()}
                            order by DES_MODELO";

            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            // An empty model list is an error here, unlike the section getters, which return empty
            // lists.
            if (CDS.Rows.Count == 0)
            {
                throw new Exception("Nenhum registro foi encontrado para as opções informadas.");
            }

            List<ModeloVeiculo> model = new List<ModeloVeiculo>();

            // Both columns are kept as strings, so a numeric MODELO code reaches the front end as
            // text.
            foreach (DataRow dr in CDS.Rows)
            {
                model.Add(new ModeloVeiculo()
                {
                    modelo = dr["MODELO"].ToString(),
                    des_modelo = dr["DES_MODELO"].ToString()
                });
            }

            return model;
        }

        /// <summary>
        /// Thirteen separate queries run one after another, one per section, and all of them use
        /// the same filter. GetGeral runs first and throws when the chassis has no record, so
        /// nothing else is queried in that case. Every other getter returns an empty list when it
        /// finds nothing.
        /// </summary>
        public FichaSegmentoModel AbrirResultado(FiltroFichaSegmentoModel filtro)
        {
            FichaSegmentoModel model = new FichaSegmentoModel();

            // An exception here propagates out of AbrirResultado, and the model is not returned.
            model.cdsConDetFicha = GetGeral(filtro);
            model.cdsConFichaOpcional = GetOpcionais(filtro);
            model.cdsConFichaProprietario = GetProprietarios(filtro);
            model.cdsConFichaOS = GetOS(filtro);
            // This section also depends on INroOS and CkbVisualizarTodosServicos in the filter,
            // not only on the chassis.
            model.cdsAux1 = GetServicosRealizados(filtro);
            model.cdsConFichaMovimento = GetMovimento(filtro);
            // When filtro.Usuario is set, only insurance types linked to that user are loaded.
            model.cdsHistoricoSeguro = GetHistoricoDeSeguros(filtro);
            model.cdsConFichaObs = GetObservacoes(filtro);
            model.cdsConFichaLocacao = GetLocacoes(filtro);
            // Only serviced periodic revisions whose model, year and sale date fit a configured
            // cycle are returned.
            model.CdsConRevisaoVeiculo = GetRevisoesPeriodicas(filtro);
            model.cdsConFichaMovHistConv = GetMovimentoHistoricoConversao(filtro);
            model.cdsConFichaReparoPend = GetRevisoesRealizadas(filtro);
            model.cdsConFichaNecessidade = GetInfAdicEquipamento(filtro);

            return model;
        }

        /// <summary>
        /// The record is joined to colour, category, store, model, family and brand with comma
        /// joins in the WHERE clause. If any of those rows is missing, no row is found and the
        /// method throws.
        /// </summary>
        public CdsConDetFicha GetGeral(FiltroFichaSegmentoModel filtro)
        {
            string selectSql = $@"
                                select 
                                ficha.*, 
                                marca.marca, 
                                marca.nome_marca, 
                                cor.des_cor, 
                                categoria.des_categoria_veiculo, 
                                revenda.nome_fantasia, 
                                modelo.des_modelo 
                                from OFI_FICHA_SEGUIMENTO ficha, 
	                                    VEI_COR cor, 
	                                    VEI_CATEGORIA_VEICULO categoria, 
	                                    GER_REVENDA revenda, 
	                                    VEI_MODELO modelo, 
	                                    VEI_FAMILIA familia, 
	                                    GER_MARCA marca 
                                where FICHA.CHASSI = '{TratarAspas(filtro.Chassi)}' and 
	                                    COR.EMPRESA = FICHA.EMPRESA and 
	                                    COR.COR = FICHA.COR and 
	                                    CATEGORIA.EMPRESA = FICHA.EMPRESA and 
	                                    CATEGORIA.CATEGORIA_VEICULO = FICHA.CATEGORIA and 
	                                    REVENDA.EMPRESA = FICHA.EMPRESA and 
	                                    REVENDA.REVENDA = FICHA.REVENDA and 
	                                    MODELO.EMPRESA = FICHA.EMPRESA and 
	                                    MODELO.MODELO = FICHA.MODELO and 
	                                    FAMILIA.EMPRESA = MODELO.EMPRESA and 
	                                    FAMILIA.FAMILIA = MODELO.FAMILIA and 
	                                    MARCA.MARCA = FAMILIA.MARCA";

            // The chassis is the only filter, with no company or store restriction.
            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            // A missing record is reported as an exception. The callers rely on this to stop
            // AbrirResultado.
            if (CDS.Rows.Count == 0)
            {
                throw new Exception("Nenhum registro foi encontrado para as opções informadas.");
            }

            // When the chassis exists in more than one company, several rows can come back. With
            // no ORDER BY, the first row the database returns is the one used.
            var dr = CDS.Rows[0];

            // ANO_FABRICACAO and ANO_MODELO go through int.Parse, so a null year throws
            // FormatException, because DBNull turns into an empty string. contrato comes from the
            // filter, not from the row.
            CdsConDetFicha model = new CdsConDetFicha()
            {
                chassi = dr["CHASSI"].ToString(),
                placa = dr["PLACA"].ToString(),
                nome_marca = dr["nome_marca"].ToString(),
                des_modelo = dr["des_modelo"].ToString(),
                ano_fabricacao = int.Parse(dr["ANO_FABRICACAO"].ToString()),
                ano_modelo = int.Parse(dr["ANO_MODELO"].ToString()),
                edtTipoVeiculo = dr["TIPO_VEICULO"].ToString(),
                des_cor = dr["des_cor"].ToString(),
                edtCombustivel = dr["COMBUSTIVEL"].ToString(),
                km_media = dr["KM_MEDIA"].ToString(),
                des_categoria_veiculo = dr["des_categoria_veiculo"].ToString(),
                acabamento = dr["ACABAMENTO"].ToString(),
                alarme = dr["ALARME"].ToString(),
                cabina = dr["CABINA"].ToString(),
                cambio = dr["CAMBIO"].ToString(),
                cep_origem = dr["CEP_PLACA"].ToString(),
                certificado = dr["CERTIFICADO"].ToString(),
                chassi_pais_origem = dr["CHASSI_PAIS_ORIGEM"].ToString(),
                cilindrada = dr["CILINDRADA"].ToString(),
                cod_chave = dr["COD_CHAVE"].ToString(),
                cod_frota = dr["COD_FROTA"].ToString(),
                contrato = filtro.Contrato,
                cor_carreta = dr["COR_CARRETA"].ToString(),
                des_pacote = dr["PACOTE"].ToString(),
                diferencial = dr["DIFERENCIAL"].ToString(),
                doc_importacao = dr["DOC_IMPORTACAO"].ToString(),
                guia_importacao = dr["GUIA_IMPORTACAO"].ToString(),
                identificacao = dr["IDENTIFICACAO"].ToString(),
                imobilizador = dr["IMOBILIZADOR"].ToString()
            };


            // This is a three-state flag: a null column gives null, "N" gives false, and any other
            // value gives true. For example, "S" gives true.
            model.lista_negra = string.IsNullOrEmpty(dr["LISTA_NEGRA"].ToString())
                            ? (bool?)null
                            : (dr["LISTA_NEGRA"].ToString() == "N" ? false : true);


            model.motor = dr["MOTOR"].ToString();
            model.nome_fantasia = dr["nome_fantasia"].ToString();
            model.observacao = dr["OBSERVACAO"].ToString();
            // PACOTE is copied into both pacote and des_pacote.
            model.pacote = dr["PACOTE"].ToString();
            model.pais_origem = dr["PAIS_ORIGEM"].ToString();
            model.pneus = dr["PNEUS"].ToString();
            model.potencia_motor = dr["POTENCIA_MOTOR"].ToString();
            model.radio = dr["RADIO"].ToString();
            // An empty RENAVAM gives null. Otherwise the text is parsed as int.
            model.renavam = !string.IsNullOrEmpty(dr["RENAVAM"].ToString()) ? int.Parse(dr["RENAVAM"].ToString()) : (int?)null;
            model.versao = dr["VERSAO"].ToString();

            // This uses the same three-state rule as LISTA_NEGRA: null stays null, "N" is false,
            // anything else is true.
            model.revisao_antecipada = !String.IsNullOrEmpty(dr["REVISAO_ANTECIPADA"].ToString())
                                        ? dr["REVISAO_ANTECIPADA"].ToString() == "N" ? false : true
                                        : (bool?)null;

            model.obs_revisao_antecipada = dr["OBS_REVISAO_ANTECIPADA"].ToString();
            model.putipo_renavam = dr["TIPO_RENAVAM"].ToString();

            // The species code follows the same empty-to-null rule, then int.Parse.
            model.especie_renavam = !string.IsNullOrEmpty(dr["ESPECIE_RENAVAM"].ToString()) ? int.Parse(dr["ESPECIE_RENAVAM"].ToString()) : (int?)null;
            model.modelo_renavam = dr["MODELO_RENAVAM"].ToString();
            model.grupo_manutencao = dr["GRUPO_MANUTENCAO"].ToString();

            // The test-drive flag follows the same three-state rule.
            model.veiculo_test_drive = !string.IsNullOrEmpty(dr["VEICULO_TEST_DRIVE"].ToString())
                                        ? dr["VEICULO_TEST_DRIVE"].ToString() == "N" ? false : true
                                        : (bool?)null;

            // The value is converted to text and parsed back with double.Parse under the current
            // culture, which is the same culture ToString used.
            model.edtDuracaoTestDrive = !string.IsNullOrEmpty(dr["DURACAO_TEST_DRIVE"].ToString())
                                         ? double.Parse(dr["DURACAO_TEST_DRIVE"].ToString())
                                         : (double?)null;

            // Each date follows one pattern. A null column gives an empty string and so null.
            // Otherwise the value is unboxed, which requires the column to hold a DateTime.
            model.dta_entrega = !string.IsNullOrEmpty(dr["DTA_ENTREGA"].ToString())
                                         ? (DateTime?)(dr["DTA_ENTREGA"])
                                         : (DateTime?)null;

            model.dta_faturamento_fab = !string.IsNullOrEmpty(dr["DTA_FATURA_FAB"].ToString())
                                         ? (DateTime?)(dr["DTA_FATURA_FAB"])
                                         : (DateTime?)null;

            model.dta_fim_garantia = !string.IsNullOrEmpty(dr["DTA_FIM_GARANTIA"].ToString())
                                         ? (DateTime?)(dr["DTA_FIM_GARANTIA"])
                                         : (DateTime?)null;

            model.dta_guia_importacao = !string.IsNullOrEmpty(dr["DTA_GUIA_IMPORTACAO"].ToString())
                                        ? (DateTime?)(dr["DTA_GUIA_IMPORTACAO"])
                                        : (DateTime?)null;

            model.dta_primeira_venda = !string.IsNullOrEmpty(dr["DTA_PRIMEIRA_VENDA"].ToString())
                                        ? (DateTime?)(dr["DTA_PRIMEIRA_VENDA"])
                                        : (DateTime?)null;

            model.dta_producao = !string.IsNullOrEmpty(dr["DTA_PRODUCAO"].ToString())
                                        ? (DateTime?)(dr["DTA_PRODUCAO"])
                                        : (DateTime?)null;

            model.dta_venda = !string.IsNullOrEmpty(dr["DTA_VENDA"].ToString())
                                        ? (DateTime?)(dr["DTA_VENDA"])
                                        : (DateTime?)null;

            // The equipment fields are copied as text without conversion, so a null column becomes
            // an empty string rather than null.
            model.eq_bomba_injetora = dr["EQ_BOMBA_INJETORA"].ToString();
            model.eq_controlador = dr["EQ_CONTROLADOR"].ToString();
            model.eq_entrega_startup = dr["EQ_ENTREGA_STARTUP"].ToString();
            model.eq_filtro_ar = dr["EQ_FILTRO_AR"].ToString();
            model.eq_filtro_combustivel = dr["EQ_FILTRO_COMBUSTIVEL"].ToString();
            model.eq_filtro_dagua = dr["EQ_FILTRO_DAGUA"].ToString();
            model.eq_filtro_lubrificante = dr["EQ_FILTRO_LUBRIFICANTE"].ToString();
            model.eq_garantia = dr["EQ_GARANTIA"].ToString();
            model.eq_motor = dr["EQ_MOTOR"].ToString();
            model.eq_potencia_rpm = dr["EQ_POTENCIA_RPM"].ToString();
            model.eq_potencia_tensao = dr["EQ_POTENCIA_TENSAO"].ToString();
            model.eq_regime_operacao = dr["EQ_REGIME_OPERACAO"].ToString();
            model.eq_serie_gerador = dr["EQ_SERIE_GERADOR"].ToString();
            model.eq_serie_modelo = dr["EQ_SERIE_MODELO"].ToString();
            model.eq_so_cpl = dr["EQ_SO_CPL"].ToString();
            model.eq_startup = dr["EQ_STARTUP"].ToString();
            model.eq_transferencia = dr["EQ_TRANSFERENCIA"].ToString();
            model.eq_turbo = dr["EQ_TURBO"].ToString();

            return model;
        }

        // Método para retornar os opcionais do veículo
        public IEnumerable<CdsConFichaOpcional> GetOpcionais(FiltroFichaSegmentoModel filtro)
        {
            // Option rows are matched to the record by chassis and company. Descriptions are found
            // through VEI_OPCIONAL_MODELO using the model stored on the option row. VEI_OPCIONAL
            // is joined on OPCIONAL alone, without a company key.
            string selectSql = $@"
                                select 
                                OM.OPCIONAL_PUB, 
                                OP.DES_OPCIONAL 
                                from OFI_FICHA_OPCIONAL FO, 
	                                 OFI_FICHA_SEGUIMENTO FS, 
	                                 VEI_OPCIONAL_MODELO OM, 
	                                 VEI_OPCIONAL OP 
                                where 
	                                FO.CHASSI = '{TratarAspas(filtro.Chassi)}' and 
	                                FO.EMPRESA = FS.EMPRESA and 
	                                FO.CHASSI = FS.CHASSI and 
	                                FO.EMPRESA = OM.EMPRESA and 
	                                FO.MODELO = OM.MODELO and 
	                                FO.OPCIONAL = OM.OPCIONAL and 
	                                OM.OPCIONAL = OP.OPCIONAL
                               ";

            // There is no ORDER BY, so options come back in whatever order the database returns.
            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsConFichaOpcional> opcional = new List<CdsConFichaOpcional>();

            // No options is a normal case and returns an empty list, not an exception.
            if (CDS.Rows.Count == 0)
            {
                return opcional;
            }

            // Both values are kept as strings.
            foreach (DataRow dr in CDS.Rows)
            {
                CdsConFichaOpcional model = new CdsConFichaOpcional();
                model.des_opcional = dr["DES_OPCIONAL"].ToString();
                model.opcional_pub = dr["OPCIONAL_PUB"].ToString();
                opcional.Add(model);
            }

            return opcional;
        }

        public IEnumerable<CdsConFichaProprietario> GetProprietarios(FiltroFichaSegmentoModel filtro)
        {
            // Each owner row is joined to its client name, so an owner whose client row is missing
            // is dropped. Sorting Proprietario_Atual descending puts 'S' rows before 'N' rows.
            // Within each group, rows are ordered by acquisition date.
            string selectSql = $@"
                                select 
                                FichaProp.*, 
                                coalesce(FichaProp.dta_venda, FichaProp.dta_aquisicao) data_compra, 
                                Cliente.nome 
                                from OFI_FICHA_PROPRIETARIO FichaProp, 
	                                FAT_CLIENTE Cliente 
                                where FichaProp.Chassi = '{TratarAspas(filtro.Chassi)}' and 
                                Cliente.Cliente = FichaProp.Cliente 
                                order by FichaProp.Proprietario_Atual desc, 
                                FichaProp.Dta_Aquisicao
                               ";

            // The chassis is the only filter, so owners from every company and store are listed.
            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsConFichaProprietario> proprietario = new List<CdsConFichaProprietario>();

            if (CDS.Rows.Count == 0)
            {
                return proprietario;
            }

            foreach (DataRow dr in CDS.Rows)
            {
                CdsConFichaProprietario model = new CdsConFichaProprietario();
                // CLIENTE is parsed without a null check. It is also the key of the inner join to
                // FAT_CLIENTE.
                model.cliente = int.Parse(dr["CLIENTE"].ToString());
                // A null acquisition date maps to null. Otherwise the value is unboxed as
                // DateTime.
                model.dta_aquisicao = !string.IsNullOrEmpty(dr["DTA_AQUISICAO"].ToString())
                            ? (DateTime?)dr["DTA_AQUISICAO"]
                            : (DateTime?)null;
                model.nome = dr["nome"].ToString();
                // The current-owner flag is passed through as text, for example "S" or "N".
                model.proprietario_atual = dr["PROPRIETARIO_ATUAL"].ToString();
                model.revenda = dr["REVENDA"].ToString();
                proprietario.Add(model);
            }

            return proprietario;
        }

        public IEnumerable<CdsConFichaOS> GetOS(FiltroFichaSegmentoModel filtro)
        {
            #region SelectSQL

            // When the order has a revision invoice contact (CONTATO_NFREVISAO_LORNEREN > 0), the
            // invoice number, series, transaction type and counter are taken from
            // FAT_MOVIMENTO_CAPA for that contact instead of OFI_FICHA_MOVIMENTO. Each of the four
            // takes its own MAX, so with several invoices on that contact they come from separate
            // maxima rather than from one row.
            string selectSql = $@" Select OS.*, 
                     (case when OS.CONTATO_NFREVISAO_LORNEREN > 0 then 
                      (select MAX(FMC.NUMERO_NOTA_FISCAl) from FAT_MOVIMENTO_CAPA FMC 
                                  where FMC.EMPRESA = OS.EMPRESA 
                                      AND FMC.REVENDA = OS.REVENDA 
                                      AND FMC.CONTATO = OS.CONTATO_NFREVISAO_LORNEREN ) 
                     else MOV.NUMERO_NOTA_FISCAL end) NUMERO_NOTA_FISCAL, 
                     (case when OS.CONTATO_NFREVISAO_LORNEREN > 0 then 
                      (select MAX(FMC.SERIE_NOTA_FISCAL) from FAT_MOVIMENTO_CAPA FMC 
                                  where FMC.EMPRESA = OS.EMPRESA 
                                      AND FMC.REVENDA = OS.REVENDA 
                                      AND FMC.CONTATO = OS.CONTATO_NFREVISAO_LORNEREN ) 
                     else MOV.SERIE_NOTA_FISCAL end) SERIE_NOTA_FISCAL, 
                     (case when OS.CONTATO_NFREVISAO_LORNEREN > 0 then 
                      (select MAX(FMC.TIPO_TRANSACAO) from FAT_MOVIMENTO_CAPA FMC 
                                  where FMC.EMPRESA = OS.EMPRESA 
                                      AND FMC.REVENDA = OS.REVENDA 
                                      AND FMC.CONTATO = OS.CONTATO_NFREVISAO_LORNEREN ) 
                     else MOV.TIPO_TRANSACAO end) TIPO_TRANSACAO, 
                     (case when OS.CONTATO_NFREVISAO_LORNEREN > 0 then 
                      (select MAX(FMC.CONTADOR) from FAT_MOVIMENTO_CAPA FMC 
                                  where FMC.EMPRESA = OS.EMPRESA 
                                      AND FMC.REVENDA = OS.REVENDA 
                                      AND FMC.CONTATO = OS.CONTATO_NFREVISAO_LORNEREN ) 
                     else MOV.CONTADOR end) CONTADOR, 
                         VEND.NOME NOME_VENDEDOR 
                    from OFI_ATENDIMENTO ATE, OFI_ORDEM_SERVICO OS" +
                   $@" left outer join OFI_FICHA_MOVIMENTO MOV
                      on MOV.EMPRESA = OS.EMPRESA
                     and MOV.REVENDA = OS.REVENDA
                     and MOV.NRO_OS = OS.NRO_OS, FAT_VENDEDOR VEND
                   where VEND.EMPRESA    = ATE.EMPRESA
                     and VEND.REVENDA    = ATE.REVENDA
                     and VEND.VENDEDOR   = ATE.VENDEDOR
                     and OS.EMPRESA      = ATE.EMPRESA
                     and OS.REVENDA      = ATE.REVENDA
                     and OS.CONTATO      = ATE.CONTATO ";

            #endregion

            // With the general-movement flag on, orders for the chassis come from every company
            // and store. With it off, they are limited to Par_Empresa/Par_Revenda. The flag is
            // spelled CbxMovimentoGeral on this filter type.
            if (filtro.CbxMovimentoGeral)
            {
                selectSql += $" and ATE.CHASSI = '{TratarAspas(filtro.Chassi)}' ";
            }
            else
            {
                // The company and store are interpolated as values, and only the chassis is
                // quoted.
                selectSql += $" and ATE.EMPRESA = {filtro.Par_Empresa} " +
                             $" and ATE.REVENDA = {filtro.Par_Revenda} " +
                             $" and ATE.CHASSI = '{TratarAspas(filtro.Chassi)}' ";
            }

            // Orders are sorted by company, store and order number, so the list is grouped by
            // store.
            selectSql += " order by OS.EMPRESA, OS.REVENDA, OS.NRO_OS ";

            // The query joins the seller through the WHERE clause, so an attendance whose seller
            // row is missing drops its orders. The left join to movements can repeat an order once
            // per movement row with the same order number.
            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsConFichaOS> os = new List<CdsConFichaOS>();

            // An empty list means the chassis has no orders in the selected scope.
            if (CDS.Rows.Count == 0)
            {
                return os;
            }

            foreach (DataRow dr in CDS.Rows)
            {
                CdsConFichaOS model = new CdsConFichaOS();

                // Numeric columns follow one pattern. A null gives null, and anything else goes
                // through int.Parse. CONTADOR and NUMERO_NOTA_FISCAL here are the CASE columns
                // described above.
                model.contador = !string.IsNullOrEmpty(dr["CONTADOR"].ToString()) ? int.Parse(dr["CONTADOR"].ToString()) : (int?)null;
                model.dta_emissao = !string.IsNullOrEmpty(dr["DTA_EMISSAO"].ToString())
                          ? (DateTime?)dr["DTA_EMISSAO"]
                          : (DateTime?)null;
                model.dta_encerramento = !string.IsNullOrEmpty(dr["DTA_ENCERRAMENTO"].ToString())
                          ? (DateTime?)dr["DTA_ENCERRAMENTO"]
                          : (DateTime?)null;
                // EMPRESA and REVENDA are parsed without a null check. They are join keys, so the
                // query always fills them.
                model.empresa = int.Parse(dr["EMPRESA"].ToString());
                model.kilometragem = !string.IsNullOrEmpty(dr["KILOMETRAGEM"].ToString()) ? int.Parse(dr["KILOMETRAGEM"].ToString()) : (int?)null;
                model.nome_vendedor = dr["NOME_VENDEDOR"].ToString();
                model.nro_os = !string.IsNullOrEmpty(dr["NRO_OS"].ToString()) ? int.Parse(dr["NRO_OS"].ToString()) : (int?)null;
                model.nro_virada = !string.IsNullOrEmpty(dr["NRO_VIRADA"].ToString()) ? int.Parse(dr["NRO_VIRADA"].ToString()) : (int?)null;
                model.numero_nota_fiscal = !string.IsNullOrEmpty(dr["NUMERO_NOTA_FISCAL"].ToString()) ? int.Parse(dr["NUMERO_NOTA_FISCAL"].ToString()) : (int?)null;
                model.observacao = dr["OBSERVACAO"].ToString();
                model.revenda = int.Parse(dr["REVENDA"].ToString());
                // The series and transaction type stay as text.
                model.serie_nota_fiscal = dr["SERIE_NOTA_FISCAL"].ToString();
                model.servico_externo = !string.IsNullOrEmpty(dr["SERVICO_EXTERNO"].ToString()) ? int.Parse(dr["SERVICO_EXTERNO"].ToString()) : (int?)null;
                model.servico_garantia = !string.IsNullOrEmpty(dr["SERVICO_GARANTIA"].ToString()) ? int.Parse(dr["SERVICO_GARANTIA"].ToString()) : (int?)null;
                model.servico_interno = !string.IsNullOrEmpty(dr["SERVICO_INTERNO"].ToString()) ? int.Parse(dr["SERVICO_INTERNO"].ToString()) : (int?)null;
                model.servico_revisao = !string.IsNullOrEmpty(dr["SERVICO_REVISAO"].ToString()) ? int.Parse(dr["SERVICO_REVISAO"].ToString()) : (int?)null;
                model.situacao_os = !string.IsNullOrEmpty(dr["SITUACAO_OS"].ToString()) ? int.Parse(dr["SITUACAO_OS"].ToString()) : (int?)null;
                model.tipo_transacao = dr["TIPO_TRANSACAO"].ToString();

                os.Add(model);
            }
            return os;
        }

        public IEnumerable<CdsAux1> GetServicosRealizados(FiltroFichaSegmentoModel filtro)
        {
            #region SelectSQL
            // Service lines are reached through attendance, then order, then service line. Each
            // line is joined to its service and labour definition. The mechanic is a left outer
            // join, so a line with no mechanic is still listed, with an empty NOME.
            string selectSql = $@" Select OSO.EMPRESA, OSO.REVENDA, OSO.NRO_OS, OSO.NRO_LANCAMENTO,
                         OSO.SERVICO, OSE.MODELO_SERVICO, OSE.MAODEOBRA, 
                         OMO.DES_RESUMIDA, OSO.QUANTIDADE, OME.NOME, OOS.DTA_EMISSAO
                    from OFI_ATENDIMENTO ATE, OFI_ORDEM_SERVICO OOS, OFI_SERVICO_OS OSO
                         left outer join OFI_MECANICO OME
                      on OME.EMPRESA  = OSO.EMPRESA
                     and OME.REVENDA  = OSO.REVENDA
                     and OME.MECANICO = OSO.MECANICO,
                         OFI_SERVICO OSE, OFI_MAODEOBRA OMO
                   where OOS.EMPRESA   = ATE.EMPRESA
                     and OOS.REVENDA   = ATE.REVENDA
                     and OOS.CONTATO   = ATE.CONTATO
                     and OSO.EMPRESA   = OOS.EMPRESA
                     and OSO.REVENDA   = OOS.REVENDA
                     and OSO.NRO_OS    = OOS.NRO_OS
                     and OSE.EMPRESA   = OSO.EMPRESA
                     and OSE.SERVICO   = OSO.SERVICO
                     and OMO.EMPRESA   = OSE.EMPRESA
                     and OMO.MAODEOBRA = OSE.MAODEOBRA";

            #endregion

            // This is the same company/store scoping rule as in GetOS.
            if (filtro.CbxMovimentoGeral)
            {
                selectSql += $" and ATE.CHASSI = '{TratarAspas(filtro.Chassi)}' ";
            }
            else
            {
                selectSql += $" and ATE.EMPRESA = {filtro.Par_Empresa} " +
                             $" and ATE.REVENDA = {filtro.Par_Revenda} " +
                             $" and ATE.CHASSI = '{TratarAspas(filtro.Chassi)}' ";
            }

            // The list narrows to one order only when "view all services" is off and INroOS is
            // positive. For example, INroOS = 0 or the flag on returns the services of every order
            // for the chassis.
            if (!filtro.CkbVisualizarTodosServicos && filtro.INroOS > 0)
            {
                selectSql += $" and OOS.NRO_OS = {filtro.INroOS} ";
            }

            // The sort matches the per-order line numbering, so lines of one order stay together
            // in entry order.
            selectSql += " order by OSO.EMPRESA, OSO.REVENDA, OSO.NRO_OS, OSO.NRO_LANCAMENTO ";

            // There is no row limit, so every service line in the scope is loaded.
            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsAux1> os = new List<CdsAux1>();

            if (CDS.Rows.Count == 0)
            {
                return os;
            }

            foreach (DataRow dr in CDS.Rows)
            {
                CdsAux1 model = new CdsAux1();

                model.des_resumida = dr["DES_RESUMIDA"].ToString();
                // A null emission date gives null. Otherwise the value is unboxed as DateTime.
                model.dta_emissao = !string.IsNullOrEmpty(dr["DTA_EMISSAO"].ToString()) ? (DateTime?)dr["DTA_EMISSAO"] : (DateTime?)null;
                model.empresa = int.Parse(dr["EMPRESA"].ToString());
                model.maodeobra = dr["MAODEOBRA"].ToString();
                model.modelo_servico = dr["MODELO_SERVICO"].ToString();
                model.nome = dr["NOME"].ToString();
                // NRO_LANCAMENTO and NRO_OS are parsed without null checks. Both are join or key
                // columns of the service line.
                model.nro_lancamento = int.Parse(dr["NRO_LANCAMENTO"].ToString());
                model.nro_os = int.Parse(dr["NRO_OS"].ToString());
                // QUANTIDADE is kept as text, so decimals keep the formatting they get from
                // ToString.
                model.quantidade = dr["QUANTIDADE"].ToString();
                model.revenda = int.Parse(dr["REVENDA"].ToString());

                os.Add(model);
            }
            return os;
        }

        public IEnumerable<CdsConFichaMovimento> GetMovimento(FiltroFichaSegmentoModel filtro)
        {
            #region SelectSQL

            string selectSql = @"
                           SELECT FM.*,
                           RE.NOME_FANTASIA,
                           OS.NRO_VIRADA,
                           OS.KILOMETRAGEM,
                           VE.NOME NOME_VENDEDOR,
                           MC.TIPO_OS,
                           MC.DTA_PROCESSAMENTO,
                           CLI.NOME NOME_CLIENTE,
                           FTT.DES_TIPO_TRANSACAO,
                           (CASE
                                WHEN OS.CONTATO_NFREVISAO_LORNEREN > 0 THEN
                                       (SELECT MAX(FMC.NUMERO_NOTA_FISCAl)
                                        FROM FAT_MOVIMENTO_CAPA FMC
                                        WHERE FMC.EMPRESA = OS.EMPRESA
                                          AND FMC.REVENDA = OS.REVENDA
                                          AND FMC.CONTATO = OS.CONTATO_NFREVISAO_LORNEREN )
                                ELSE FM.NUMERO_NOTA_FISCAL
                            END) NUMERO_NOTA_FISCAL
                    FROM OFI_FICHA_MOVIMENTO FM
                    LEFT OUTER JOIN OFI_ORDEM_SERVICO OS ON (OS.EMPRESA = FM.EMPRESA
                                                             AND OS.REVENDA = FM.REVENDA
                                                             AND OS.NRO_OS = FM.NRO_OS)
                    LEFT OUTER JOIN FAT_NOTAS_VENDEDOR NV ON (NV.EMPRESA = FM.EMPRESA
                                                              AND NV.REVENDA = FM.REVENDA
                                                              AND NV.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL
                                                              AND NV.SERIE_NOTA_FISCAL = FM.SERIE_NOTA_FISCAL
                                                              AND NV.TIPO_TRANSACAO = FM.TIPO_TRANSACAO
                                                              AND NV.CONTADOR = FM.CONTADOR
                  --Seleciona vendedores normais ou nulos
                   and     (  (NV.TIPO_VENDEDOR      = 'N') or 
                              (NV.TIPO_VENDEDOR  is null)
                               ))                                                   
                           left outer join FAT_VENDEDOR VE
                    on (VE.EMPRESA = NV.EMPRESA
                   and VE.REVENDA = NV.REVENDA
                   and VE.VENDEDOR = NV.VENDEDOR)
                       inner join GER_REVENDA RE on 
                      (RE.EMPRESA = FM.EMPRESA
                   and RE.REVENDA = FM.REVENDA)
                      inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL,
                                         SERIE_NOTA_FISCAL, TIPO_TRANSACAO,
                                         CONTADOR, TIPO_OS, DTA_PROCESSAMENTO, CLIENTE
                                 from FAT_MOVIMENTO_CAPA) MC on (MC.EMPRESA = FM.EMPRESA and
                                                          MC.REVENDA = FM.REVENDA and
                                                          MC.NUMERO_NOTA_FISCAL =
                                                          FM.NUMERO_NOTA_FISCAL and
                                                          MC.SERIE_NOTA_FISCAL =
                                                          FM.SERIE_NOTA_FISCAL and
                                                          MC.TIPO_TRANSACAO = FM.TIPO_TRANSACAO and
                                                          MC.CONTADOR = FM.CONTADOR)
                       left outer join (select CLIENTE, NOME from FAT_CLIENTE) CLI on (CLI.CLIENTE = MC.CLIENTE)
                       left outer join (select TIPO_TRANSACAO, DES_TIPO_TRANSACAO from FAT_TIPO_TRANSACAO) FTT on (FTT.TIPO_TRANSACAO = MC.TIPO_TRANSACAO)";

            #endregion

            // Because the base text ends without a WHERE, both branches must begin with "where".
            // The first scopes by chassis only; the second also limits to the filter's company and
            // store.
            if (filtro.CbxMovimentoGeral)
            {
                selectSql += $" where FM.CHASSI = '{TratarAspas(filtro.Chassi)}' ";
            }
            else
            {
                selectSql += $" where FM.EMPRESA = {filtro.Par_Empresa} " +
                             $" and FM.REVENDA = {filtro.Par_Revenda} " +
                             $" and FM.CHASSI = '{TratarAspas(filtro.Chassi)}' ";
            }

            // The sort groups rows by company and store, with invoice numbers ascending inside
            // each group.
            selectSql += " order by FM.EMPRESA, FM.REVENDA, FM.NUMERO_NOTA_FISCAL ";

            // A movement with several sellers flagged normal appears once per seller.
            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsConFichaMovimento> movimento = new List<CdsConFichaMovimento>();

            if (CDS.Rows.Count == 0)
            {
                return movimento;
            }

            foreach (DataRow dr in CDS.Rows)
            {
                CdsConFichaMovimento model = new CdsConFichaMovimento();
                // Null-able numbers map to null when empty, and EMPRESA and REVENDA are parsed
                // directly.
                model.contador = !string.IsNullOrEmpty(dr["CONTADOR"].ToString()) ? int.Parse(dr["CONTADOR"].ToString()) : (int?)null;
                model.des_tipo_transacao = dr["DES_TIPO_TRANSACAO"].ToString();
                model.dta_processamento = !string.IsNullOrEmpty(dr["DTA_PROCESSAMENTO"].ToString()) ? (DateTime?)dr["DTA_PROCESSAMENTO"] : (DateTime?)null;
                model.empresa = int.Parse(dr["EMPRESA"].ToString());
                model.kilometragem = !string.IsNullOrEmpty(dr["KILOMETRAGEM"].ToString()) ? int.Parse(dr["KILOMETRAGEM"].ToString()) : (int?)null;
                model.nome_cliente = dr["NOME_CLIENTE"].ToString();
                model.nome_vendedor = dr["NOME_VENDEDOR"].ToString();
                // NRO_OS and NRO_VIRADA stay as text because the order join may not match. A
                // missing order then gives an empty string instead of a parse error.
                model.nro_os = dr["NRO_OS"].ToString();
                model.nro_virada = dr["NRO_VIRADA"].ToString();
                model.numero_nota_fiscal = !string.IsNullOrEmpty(dr["NUMERO_NOTA_FISCAL"].ToString()) ? int.Parse(dr["NUMERO_NOTA_FISCAL"].ToString()) : (int?)null;
                model.observacao = dr["OBSERVACAO"].ToString();
                model.revenda = int.Parse(dr["REVENDA"].ToString());
                model.serie_nota_fiscal = dr["SERIE_NOTA_FISCAL"].ToString();
                model.tipo_os = dr["TIPO_OS"].ToString();
                model.tipo_transacao = dr["TIPO_TRANSACAO"].ToString();
                // VENDA_DIRETA is read from FM.*, the movement row itself.
                model.venda_direta = dr["VENDA_DIRETA"].ToString();

                movimento.Add(model);
            }

            return movimento;
        }

        public IEnumerable<CdsHistoricoSeguro> GetHistoricoDeSeguros(FiltroFichaSegmentoModel filtro)
        {
            #region SelectSQL
            // The insurance type is required, while the insurer, the broker and the type-per-user
            // link are optional. Without a user filter, a policy repeats once for each user linked
            // to its type.
            string selectSql = $@"
                                select FS.*, TS.DES_TIPO_SEGURO, CL.NOME NOME_SEGURADORA, CC.NOME NOME_CORRETORA
                                from OFI_FICHA_SEGURO FS
                                inner join OFI_TIPO_SEGURO TS  on (TS.TIPO_SEGURO = FS.TIPO_SEGURO)
                                left outer join FAT_CLIENTE CL on (CL.CLIENTE = FS.SEGURADORA)
                                left outer join FAT_CLIENTE CC on (CC.CLIENTE = FS.CORRETORA)
                                left outer join OFI_TIPO_SEGURO_USUARIO US
                                  on (US.TIPO_SEGURO = FS.TIPO_SEGURO)
                                 where FS.CHASSI  = '{TratarAspas(filtro.Chassi)}'
                               ";

            #endregion

            // Comparing US.USUARIO in the WHERE clause drops the rows where the left join found no
            // user. Only policies whose type is linked to this user remain.
            if (!string.IsNullOrEmpty(filtro.Usuario))
            {
                selectSql += $" and US.USUARIO = '{TratarAspas(filtro.Usuario)}' ";
            }

            // There is no ORDER BY, so policies come back in the database's order.
            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsHistoricoSeguro> seguro = new List<CdsHistoricoSeguro>();

            if (CDS.Rows.Count == 0)
            {
                return seguro;
            }

            foreach (DataRow dr in CDS.Rows)
            {
                CdsHistoricoSeguro model = new CdsHistoricoSeguro();

                model.chassi = dr["CHASSI"].ToString();
                model.corretora = !string.IsNullOrEmpty(dr["CORRETORA"].ToString()) ? int.Parse(dr["CORRETORA"].ToString()) : (int?)null;
                model.des_tipo_seguro = dr["DES_TIPO_SEGURO"].ToString();
                model.dta_endosso = !string.IsNullOrEmpty(dr["DTA_ENDOSSO"].ToString())
                   ? (DateTime?)dr["DTA_ENDOSSO"]
                   : (DateTime?)null;
                model.dta_inicial = !string.IsNullOrEmpty(dr["DTA_INICIAL"].ToString())
                   ? (DateTime?)dr["DTA_INICIAL"]
                   : (DateTime?)null;
                model.dta_termino = !string.IsNullOrEmpty(dr["DTA_TERMINO"].ToString())
                   ? (DateTime?)dr["DTA_TERMINO"]
                   : (DateTime?)null;
                model.dta_venda = !string.IsNullOrEmpty(dr["DTA_VENDA"].ToString())
                   ? (DateTime?)dr["DTA_VENDA"]
                   : (DateTime?)null;
                // Endorsement is three-state: empty gives null, "S" gives true, and any other
                // value gives false. This is the inverse default of the GetGeral flags, where only
                // "N" is false.
                model.endosso = !string.IsNullOrEmpty(dr["ENDOSSO"].ToString()) ? dr["ENDOSSO"].ToString() == "S" ? true : false : (bool?)null;
                model.nome_corretora = dr["NOME_CORRETORA"].ToString();
                model.nome_seguradora = dr["NOME_SEGURADORA"].ToString();
                model.nro_apolice = !string.IsNullOrEmpty(dr["NRO_APOLICE"].ToString()) ? int.Parse(dr["NRO_APOLICE"].ToString()) : (int?)null;
                model.per_bonus = !string.IsNullOrEmpty(dr["PER_BONUS"].ToString()) ? int.Parse(dr["PER_BONUS"].ToString()) : (int?)null;
                // The value is unboxed as bool, so it only works when the column already holds a
                // boolean.
                model.possui_interesse_troca = !string.IsNullOrEmpty(dr["POSSUI_INTERESSE_TROCA"].ToString()) ? (bool?)dr["POSSUI_INTERESSE_TROCA"] : (bool?)null;
                // SEGURADORA, TIPO_SEGURO and VLR_FRANQUIA are parsed without a null check. A null
                // in any of them throws FormatException.
                model.seguradora = int.Parse(dr["SEGURADORA"].ToString());
                model.tipo_seguro = int.Parse(dr["TIPO_SEGURO"].ToString());
                // Amounts are parsed from their ToString text with the current culture, so an
                // empty value gives null.
                model.vlr_apolice = !string.IsNullOrEmpty(dr["VLR_APOLICE"].ToString()) ? double.Parse(dr["VLR_APOLICE"].ToString()) : (double?)null;
                model.vlr_franquia = double.Parse(dr["VLR_FRANQUIA"].ToString());
                model.vlr_premio = !string.IsNullOrEmpty(dr["VLR_PREMIO"].ToString()) ? double.Parse(dr["VLR_PREMIO"].ToString()) : (double?)null;

                seguro.Add(model);
            }

            return seguro;
        }

        public IEnumerable<CdsConFichaObs> GetObservacoes(FiltroFichaSegmentoModel filtro)
        {
            // Every observation column is selected, and only the text and the date are mapped. The
            // rows come back unsorted.
            string selectSql = $@" select * from OFI_FICHA_OBSERVACAO where CHASSI = '{TratarAspas(filtro.Chassi)}' ";

            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsConFichaObs> obs = new List<CdsConFichaObs>();

            if (CDS.Rows.Count == 0)
            {
                return obs;
            }

            foreach (DataRow dr in CDS.Rows)
            {
                CdsConFichaObs model = new CdsConFichaObs();
                // A null text becomes an empty string rather than null.
                model.des_observacao = dr["DES_OBSERVACAO"].ToString();
                model.dta_observacao = !string.IsNullOrEmpty(dr["DTA_OBSERVACAO"].ToString()) ? (DateTime?)dr["DTA_OBSERVACAO"] : (DateTime?)null;
                obs.Add(model);
            }
            return obs;
        }

        public IEnumerable<CdsConFichaLocacao> GetLocacoes(FiltroFichaSegmentoModel filtro)
        {
            #region SelectSQL
            // Rental movements for the chassis are loaded with the normal-or-null seller, the
            // invoice header and the seller name, all as left outer joins. A rental row is kept
            // even when those are missing. The chassis condition is embedded directly in the base
            // text, so the scoping below starts with "and".
            string selectSql = @" Select FM.EMPRESA, 
                              FM.REVENDA, 
                              FM.NUMERO_NOTA_FISCAL, 
                              FM.SERIE_NOTA_FISCAL, 
                              FM.TIPO_TRANSACAO, 
                              FM.CONTADOR, 
                              MC.DTA_ENTRADA_SAIDA, 
                              FM.CONTRATO, 
                              VE.NOME, 
                              VE.VENDEDOR, 
                              MC.STATUS 
                       from OFI_FICHA_LOCACAO FM 
                        left outer join FAT_NOTAS_VENDEDOR NV on 
                            (NV.EMPRESA            = FM.EMPRESA            and 
                             NV.REVENDA            = FM.REVENDA            and 
                             NV.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL and 
                             NV.SERIE_NOTA_FISCAL  = FM.SERIE_NOTA_FISCAL  and 
                             NV.TIPO_TRANSACAO     = FM.TIPO_TRANSACAO     and
                             NV.CONTADOR           = FM.CONTADOR           and      
                    --Seleciona vendedores normais ou nulos
                               (  (NV.TIPO_VENDEDOR      = 'N' or 
                                  (NV.TIPO_VENDEDOR      is null               )    
                               )                                                    
                            ) )                                                      
                        left outer join FAT_MOVIMENTO_CAPA MC on                    
                            (MC.EMPRESA            = FM.EMPRESA            and      
                             MC.REVENDA            = FM.REVENDA            and      
                             MC.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL and      
                             MC.SERIE_NOTA_FISCAL  = FM.SERIE_NOTA_FISCAL  and      
                             MC.TIPO_TRANSACAO     = FM.TIPO_TRANSACAO     and      
                             MC.CONTADOR           = FM.CONTADOR)                   
                        left outer join FAT_VENDEDOR VE on                          
                            (VE.EMPRESA  = NV.EMPRESA   and                         
                             VE.REVENDA  = NV.REVENDA   and                         
                             VE.VENDEDOR = NV.VENDEDOR)  WHERE FM.CHASSI = '" + TratarAspas(filtro.Chassi) + "' ";
            #endregion

            // When general movement is off, the rows are restricted to the filter's company and
            // store. When it is on, the chassis is the only condition.
            if (!filtro.CbxMovimentoGeral)
            {
                selectSql += $" and FM.EMPRESA = {filtro.Par_Empresa} " +
                             $" and FM.REVENDA = {filtro.Par_Revenda} ";
            }

            // The sort groups rows by company and store, with invoice numbers ascending inside
            // each group.
            selectSql += " order by FM.EMPRESA, FM.REVENDA, FM.NUMERO_NOTA_FISCAL ";

            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsConFichaLocacao> locacao = new List<CdsConFichaLocacao>();

            if (CDS.Rows.Count == 0)
            {
                return locacao;
            }

            foreach (DataRow dr in CDS.Rows)
            {
                CdsConFichaLocacao model = new CdsConFichaLocacao();
                // Every number goes through the empty-to-null pattern. Because every join here is
                // optional, even EMPRESA and REVENDA map to nullable values.
                model.contador = !string.IsNullOrEmpty(dr["CONTADOR"].ToString()) ? int.Parse(dr["CONTADOR"].ToString()) : (int?)null;
                model.contrato = !string.IsNullOrEmpty(dr["CONTRATO"].ToString()) ? int.Parse(dr["CONTRATO"].ToString()) : (int?)null;
                model.dta_entrada_saida = !string.IsNullOrEmpty(dr["DTA_ENTRADA_SAIDA"].ToString()) ? (DateTime?)dr["DTA_ENTRADA_SAIDA"] : (DateTime?)null;
                model.empresa = !string.IsNullOrEmpty(dr["EMPRESA"].ToString()) ? int.Parse(dr["EMPRESA"].ToString()) : (int?)null;
                model.nome = dr["NOME"].ToString();
                model.numero_nota_fiscal = !string.IsNullOrEmpty(dr["NUMERO_NOTA_FISCAL"].ToString()) ? int.Parse(dr["NUMERO_NOTA_FISCAL"].ToString()) : (int?)null;
                model.revenda = !string.IsNullOrEmpty(dr["REVENDA"].ToString()) ? int.Parse(dr["REVENDA"].ToString()) : (int?)null;
                model.serie_nota_fiscal = dr["SERIE_NOTA_FISCAL"].ToString();
                // STATUS comes from the optional header join, so it is an empty string when there
                // is no header.
                model.status = dr["STATUS"].ToString();
                model.tipo_transacao = dr["TIPO_TRANSACAO"].ToString();
                model.vendedor = !string.IsNullOrEmpty(dr["VENDEDOR"].ToString()) ? int.Parse(dr["VENDEDOR"].ToString()) : (int?)null;
                locacao.Add(model);
            }
            return locacao;
        }

        public IEnumerable<CdsConRevisaoVeiculo> GetRevisoesPeriodicas(FiltroFichaSegmentoModel filtro)
        {
            // A serviced revision is listed when a contact for this chassis has an open-situation
            // ('N') service line whose labour is a periodic item of the contact's revision type.
            // The item must belong to the record's maintenance group, which defaults to 2 when
            // null. The model must have a cycle configured for its brand. DTA_EMISSAO is the
            // earliest order emission on the contact, while KILOMETRAGEM comes from each joined
            // order. A contact with several orders can therefore repeat rows with different
            // mileage. Records with neither a first-sale nor a sale date are excluded.
            string selectSql = $@"select CC.EMPRESA, 
                       CC.REVENDA, 
                       OFO.NRO_OS, 
                       (select min(OOS.DTA_EMISSAO) 
                          from OFI_ORDEM_SERVICO OOS 
                         where CC.EMPRESA = OOS.EMPRESA 
                           and CC.REVENDA = OOS.REVENDA 
                           and CC.CONTATO = OOS.CONTATO) DTA_EMISSAO, 
                       OOS.KILOMETRAGEM, 
                       (select ORS.DES_REVISAO_SERVICO 
                          from OFI_REVISAO_SERVICO ORS 
                         where ORS.TIPO_REVISAO_SERVICO = ITENS.TIPO_REVISAO_SERVICO) DES_RESUMIDA 
                  from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, 
                       OFI_FICHA_SEGUIMENTO           FICHA, 
                       VEI_MODELO                     MO, 
                       VEI_FAMILIA                    FAM, 
                       OFI_CICLO_MODELO               OCM, 
                       OFI_SERVICO_OS                 OFO, 
                       OFI_SERVICO                    OSS, 
                       CAC_CONTATO                    CC, 
                       OFI_ORDEM_SERVICO              OOS 
                 where FICHA.EMPRESA = MO.EMPRESA 
                   and FICHA.MODELO = MO.MODELO 
                   and MO.EMPRESA = FAM.EMPRESA 
                   and MO.FAMILIA = FAM.FAMILIA 
                   and OCM.MARCA = FAM.MARCA 
                   and OCM.MODELO = MO.MODELO 
                   and CC.CHASSI = '" + TratarAspas(filtro.Chassi) + $@"'
                   and CC.EMPRESA = OFO.EMPRESA 
                   and CC.REVENDA = OFO.REVENDA 
                   and CC.CONTATO = OFO.CONTATO 
                   and CC.TIPO_REVISAO_SERVICO = ITENS.TIPO_REVISAO_SERVICO 
                   and CC.CHASSI = FICHA.CHASSI 
                   and CC.EMPRESA = OOS.EMPRESA 
                   and CC.REVENDA = OOS.REVENDA 
                   and CC.CONTATO = OOS.CONTATO 
                   and OFO.EMPRESA = OSS.EMPRESA 
                   and OFO.SERVICO = OSS.SERVICO 
                   and OFO.SITUACAO = 'N'
                   and OSS.MAODEOBRA = ITENS.MAODEOBRA 
                   and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) 
                   and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or 
                       (FICHA.DTA_VENDA is not null)) 
                   and exists 
                          (select ID from OFI_CICLO_MODELO_ANO
                           where ID_CICLO_MODELO = OCM.ID
                     and   ID_PERIODICO = ITENS.ID_CICLO_TAB_PERIODICO
                     and   FICHA.ANO_MODELO between ANO_INI and ANO_FIM
                     and   coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) between
                                             coalesce(DTA_VENDA_INI, {CNPUtils.DataPSql(new DateTime(1900, 01, 01), Conexao.BancoDados())}) and
                                             coalesce(DTA_VENDA_FIM, {CNPUtils.DataPSql(new DateTime(2999, 12, 31), Conexao.BancoDados())}))";

            // The query has no ORDER BY, so revisions come back in database order.
            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsConRevisaoVeiculo> revisao = new List<CdsConRevisaoVeiculo>();

            if (CDS.Rows.Count == 0)
            {
                return revisao;
            }

            foreach (DataRow dr in CDS.Rows)
            {
                CdsConRevisaoVeiculo model = new CdsConRevisaoVeiculo();
                model.dta_emissao = !string.IsNullOrEmpty(dr["DTA_EMISSAO"].ToString()) ? (DateTime?)dr["DTA_EMISSAO"] : (DateTime?)null;
                model.des_resumida = dr["DES_RESUMIDA"].ToString();
                model.empresa = int.Parse(dr["EMPRESA"].ToString());
                // KILOMETRAGEM is parsed without a null check. An order with no mileage throws
                // FormatException while the list is being built.
                model.kilometragem = int.Parse(dr["KILOMETRAGEM"].ToString());
                model.nro_os = int.Parse(dr["NRO_OS"].ToString());
                model.revenda = int.Parse(dr["REVENDA"].ToString());
                revisao.Add(model);
            }
            return revisao;
        }

        public IEnumerable<CdsConFichaMovHistConv> GetMovimentoHistoricoConversao(FiltroFichaSegmentoModel filtro)
        {
            // Conversion headers are read for the chassis in every company and store, sorted by
            // company, store and invoice number.
            string selectSql = $@" Select OFCH.EMPRESA, OFCH.REVENDA, OFCH.NUMERO_NOTA_FISCAL, OFCH.SERIE_NOTA_FISCAL,
                                 OFCH.DTA_ENTRADA_EMISSAO, OFCH.NRO_OS, OFCH.DTA_ENTRADA_ABERTURA_OS
                                 from OFI_FICHA_CONVERSAO_CAPA OFCH
                                 where OFCH.CHASSI  = '{TratarAspas(filtro.Chassi)}'
                                 order by OFCH.EMPRESA, OFCH.REVENDA, OFCH.NUMERO_NOTA_FISCAL";

            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsConFichaMovHistConv> movHistConv = new List<CdsConFichaMovHistConv>();

            if (CDS.Rows.Count == 0)
            {
                return movHistConv;
            }

            foreach (DataRow dr in CDS.Rows)
            {
                CdsConFichaMovHistConv model = new CdsConFichaMovHistConv();
                model.dta_entrada_abertura_os = !string.IsNullOrEmpty(dr["DTA_ENTRADA_ABERTURA_OS"].ToString()) ? (DateTime?)dr["DTA_ENTRADA_ABERTURA_OS"] : (DateTime?)null;
                model.dta_entrada_emissao = !string.IsNullOrEmpty(dr["DTA_ENTRADA_EMISSAO"].ToString()) ? (DateTime?)dr["DTA_ENTRADA_EMISSAO"] : (DateTime?)null;
                model.empresa = int.Parse(dr["EMPRESA"].ToString());
                // The order and invoice numbers stay as text, so nulls become empty strings.
                model.nro_os = dr["NRO_OS"].ToString();
                model.numero_nota_fiscal = dr["NUMERO_NOTA_FISCAL"].ToString();
                model.revenda = int.Parse(dr["REVENDA"].ToString());
                model.serie_nota_fiscal = dr["SERIE_NOTA_FISCAL"].ToString();
                movHistConv.Add(model);
            }
            return movHistConv;
        }

        public IEnumerable<CdsConFichaReparoPend> GetRevisoesRealizadas(FiltroFichaSegmentoModel filtro)
        {
            #region SelectSQL
            // The query lists requests with SITUACAO = 8 on any attendance of the chassis, in any
            // company or store, with the contact date. The cancellation-reason description comes
            // from an optional join on company, store and reason. Rows are sorted by contact date.
            string selectSql = $@"
                                Select 
                                CCO.DTA_CONTATO, 
                                OSO.*, 
                                GMO.DES_MOTIVO  
                                from OFI_SOLICITACAO OSO  
                                left outer join GER_MOTIVO GMO  on GMO.EMPRESA = OSO.EMPRESA  
	                                and GMO.REVENDA = OSO.REVENDA  
	                                and GMO.MOTIVO = OSO.MOTIVO_CANCELAMENTO, OFI_ATENDIMENTO OAT, CAC_CONTATO CCO 
	                                where OAT.CHASSI  = '" + TratarAspas(filtro.Chassi) + @"'
	                                and OSO.EMPRESA = OAT.EMPRESA 
	                                and OSO.REVENDA = OAT.REVENDA 
	                                and OSO.CONTATO = OAT.CONTATO 
	                                and OSO.SITUACAO = 8
                                    and CCO.EMPRESA = OAT.EMPRESA 
	                                and CCO.REVENDA = OAT.REVENDA 
	                                and CCO.CONTATO = OAT.CONTATO 
	
                                order by CCO.DTA_CONTATO
                               ";
            #endregion

            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsConFichaReparoPend> reparoPend = new List<CdsConFichaReparoPend>();

            if (CDS.Rows.Count == 0)
            {
                return reparoPend;
            }

            foreach (DataRow dr in CDS.Rows)
            {
                CdsConFichaReparoPend model = new CdsConFichaReparoPend();
                // CONTATO, EMPRESA and REVENDA are join keys of the attendance, so they are parsed
                // directly.
                model.contato = int.Parse(dr["CONTATO"].ToString());
                model.des_diagnostico = dr["DES_DIAGNOSTICO"].ToString();
                model.des_motivo = dr["DES_MOTIVO"].ToString();
                model.des_solicitacao = dr["DES_SOLICITACAO"].ToString();
                // The contact and probable dates follow the empty-to-null pattern.
                model.dta_contato = !string.IsNullOrEmpty(dr["DTA_CONTATO"].ToString()) ? (DateTime?)dr["DTA_CONTATO"] : (DateTime?)null;
                model.dta_provavel = !string.IsNullOrEmpty(dr["DTA_PROVAVEL"].ToString()) ? (DateTime?)dr["DTA_PROVAVEL"] : (DateTime?)null;
                model.empresa = int.Parse(dr["EMPRESA"].ToString());
                model.revenda = int.Parse(dr["REVENDA"].ToString());
                model.tipo_servico_os = dr["TIPO_SERVICO_OS"].ToString();
                reparoPend.Add(model);
            }
            return reparoPend;
        }

        public IEnumerable<CdsConFichaNecessidade> GetInfAdicEquipamento(FiltroFichaSegmentoModel filtro)
        {
            // Each special need is paired with its description. A need whose description row is
            // missing is dropped, and the rows are sorted by need code.
            string selectSql = $@"select FN.CHASSI,
                                       FN.NECESSIDADE_ESPECIAL,
                                       NE.DES_NECESSIDADE_ESPECIAL
                                  from OFI_FICHA_NECESSIDADE FN, 
                                       OFI_NECESSIDADE_ESPECIAL NE 
                                 where FN.NECESSIDADE_ESPECIAL = NE.NECESSIDADE_ESPECIAL 
                                   and FN.CHASSI = '" + TratarAspas(filtro.Chassi) + @"'
                              order by FN.NECESSIDADE_ESPECIAL";

            DataTable CDS = Conexao.GetInstance().GetData(selectSql).Tables[0];

            List<CdsConFichaNecessidade> model = new List<CdsConFichaNecessidade>();

            if (CDS.Rows.Count == 0)
            {
                return model;
            }

            foreach (DataRow dr in CDS.Rows)
            {
                // The code is kept as text, even though it was used as the sort key.
                model.Add(new CdsConFichaNecessidade()
                {
                    des_necessidade_especial = dr["DES_NECESSIDADE_ESPECIAL"].ToString(),
                    necessidade_especial = dr["NECESSIDADE_ESPECIAL"].ToString()
                });
            }

            return model;
        }

        // Duplica aspas simples de valores textuais montados na consulta
        private static string TratarAspas(string valor)
        {
            // Each single quote becomes two, for example D'AGUA becomes D''AGUA. A null input
            // returns null, and interpolating or concatenating null inserts nothing, so the quoted
            // SQL literal comes out as ''.
            return valor?.Replace("'", "''");
        }
    }
}
