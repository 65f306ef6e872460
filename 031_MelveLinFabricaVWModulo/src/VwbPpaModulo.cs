/*
 * Reads and writes rows of the VWB_PPA table, where each row is identified by the four columns
 * EMPRESA, REVENDA, ANO_REF and MES_REF, and exports one row to a text file. All SQL goes through
 * the inherited DbContext. Parameters bind by name from model properties or anonymous objects, and
 * every call takes an optional transaction. Insert, and any update that changes the key, first
 * call ValidaRegistro, which reuses the single-row lookup to reject a key already in use. Exportar
 * uses the same lookup, then writes a fixed-width header and data line into the directory given by
 * GerRevendaModulo, while SelRegistroMes supplies a fixed month list for a selection control.
 */
using System.Data;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System;

namespace MelveLin.Fabrica.VW.Modulo
{
    /// <summary>
    /// Declares no fields of its own; all queries and commands go through the DbContext member
    /// inherited from BaseModulo.
    /// </summary>
    public class VwbPpaModulo : BaseModulo
    {
        public VwbPpaModulo() : this(null) { }

        public VwbPpaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns the rows of the given empresa and revenda for every reference year and month.
        /// The query has no ORDER BY, so row order is whatever the database returns.
        /// </summary>
        public List<VwbPpaModel> ObterListaVwbPpa(int empresa, int revenda, IDbTransaction transaction = null) {
            // Each column is aliased to the VwbPpaModel property of the same name so the mapper
            // can fill the model by name; a new column needs its alias here and in the single-row
            // query below to be read back.
            var sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ANO_REF AnoRef,
						MES_REF MesRef,
						DTA_PREENCHIM DtaPreenchim,
						NOME_RESPONS NomeRespons,
						MOD1_GOV_VL Mod1GovVl,
						MOD1_GOV_CV Mod1GovCv,
						FROTISTA1_VL Frotista1Vl,
						FROTISTA1_CV Frotista1Cv,
						SEGURADORA1_VL Seguradora1Vl,
						SEGURADORA1_CV Seguradora1Cv,
						LOJ1_PECAS_VL Loj1PecasVl,
						LOJ1_PECAS_CV Loj1PecasCv,
						OFIC1_INDEP_VL Ofic1IndepVl,
						OFIC1_INDEP_CV Ofic1IndepCv,
						REDE1_OUTRO_VL Rede1OutroVl,
						REDE1_OUTRO_CV Rede1OutroCv,
						CLI1_BALCAO_VL Cli1BalcaoVl,
						CLI1_BALCAO_CV Cli1BalcaoCv,
						MOD2_GOV_VL Mod2GovVl,
						MOD2_GOV_CV Mod2GovCv,
						FROTISTA2_VL Frotista2Vl,
						FROTISTA2_CV Frotista2Cv,
						SEGURADORA2_VL Seguradora2Vl,
						SEGURADORA2_CV Seguradora2Cv,
						DEMAIS_CLI_VL DemaisCliVl,
						DEMAIS_CLI_CV DemaisCliCv,
						GARANTIA_VL GarantiaVl,
						GARANTIA_CV GarantiaCv,
						CONSUMO_VL ConsumoVl,
						CONSUMO_CV ConsumoCv,
						ACESSORIOS_VL AcessoriosVl,
						ACESSORIOS_CV AcessoriosCv,
						TOT_PEC_ACE_VL TotPecAceVl,
						TOT_PEC_ACE_CV TotPecAceCv,
						OUTRA_VENDA_VL OutraVendaVl,
						OUTRA_VENDA_CV OutraVendaCv,
						TOT_GERAL_VL TotGeralVl,
						TOT_GERAL_CV TotGeralCv,
						VENDA_PEND_VL VendaPendVl,
						VENDA_PEND_CV VendaPendCv,
						REDE Rede,
						LOJA_PECAS LojaPecas,
						FABRICANTES Fabricantes,
						TOT_REDE_TERC TotRedeTerc,
						OUTRAS_COMPRAS OutrasCompras,
						COMPRAS_ESPEC ComprasEspec,
						GERENTES Gerentes,
						ADM_OUTROS AdmOutros,
						BALCAO_VAREJO BalcaoVarejo,
						BALCAO_OFICINA BalcaoOficina,
						VENDA_ATACADO VendaAtacado,
						VENDA_ACESSORIO VendaAcessorio,
						TOT_GERAL TotGeral,
						VEIC_VENDIDOS VeicVendidos,
						VEIC_PAS_OFIC VeicPasOfic,
						ESTOQUE_31_12 Estoque3112,
						PEC_ACES_31_12 PecAces3112,
						OUTROS_31_12 Outros3112,
						PEC_ACES_TE PecAcesTe,
						OUTROS_TE OutrosTe,
						PEC_ACES_TS PecAcesTs,
						OUTROS_TS OutrosTs,
						PEC_ACES_ORIG PecAcesOrig,
						DTA_TRANSMISSAO DtaTransmissao,
						NUM_TRANSMISSAO NumTransmissao
					FROM VWB_PPA
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // The anonymous object's members empresa and revenda bind to :empresa and :revenda by
            // name.
            return DbContext.ObterLista<VwbPpaModel>(
                sql,
                new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Looks up the row for the four-part key held in identificadorRegistro's Empresa, Revenda,
        /// AnoRef and MesRef; ValidaRegistro and Exportar treat a null result as no such row.
        /// </summary>
        public VwbPpaModel ObterRegistroVwbPpa(VwbPpaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {

            // The column list must stay in step with ObterListaVwbPpa so that both methods fill
            // the model the same way.
            var sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ANO_REF AnoRef,
						MES_REF MesRef,
						DTA_PREENCHIM DtaPreenchim,
						NOME_RESPONS NomeRespons,
						MOD1_GOV_VL Mod1GovVl,
						MOD1_GOV_CV Mod1GovCv,
						FROTISTA1_VL Frotista1Vl,
						FROTISTA1_CV Frotista1Cv,
						SEGURADORA1_VL Seguradora1Vl,
						SEGURADORA1_CV Seguradora1Cv,
						LOJ1_PECAS_VL Loj1PecasVl,
						LOJ1_PECAS_CV Loj1PecasCv,
						OFIC1_INDEP_VL Ofic1IndepVl,
						OFIC1_INDEP_CV Ofic1IndepCv,
						REDE1_OUTRO_VL Rede1OutroVl,
						REDE1_OUTRO_CV Rede1OutroCv,
						CLI1_BALCAO_VL Cli1BalcaoVl,
						CLI1_BALCAO_CV Cli1BalcaoCv,
						MOD2_GOV_VL Mod2GovVl,
						MOD2_GOV_CV Mod2GovCv,
						FROTISTA2_VL Frotista2Vl,
						FROTISTA2_CV Frotista2Cv,
						SEGURADORA2_VL Seguradora2Vl,
						SEGURADORA2_CV Seguradora2Cv,
						DEMAIS_CLI_VL DemaisCliVl,
						DEMAIS_CLI_CV DemaisCliCv,
						GARANTIA_VL GarantiaVl,
						GARANTIA_CV GarantiaCv,
						CONSUMO_VL ConsumoVl,
						CONSUMO_CV ConsumoCv,
						ACESSORIOS_VL AcessoriosVl,
						ACESSORIOS_CV AcessoriosCv,
						TOT_PEC_ACE_VL TotPecAceVl,
						TOT_PEC_ACE_CV TotPecAceCv,
						OUTRA_VENDA_VL OutraVendaVl,
						OUTRA_VENDA_CV OutraVendaCv,
						TOT_GERAL_VL TotGeralVl,
						TOT_GERAL_CV TotGeralCv,
						VENDA_PEND_VL VendaPendVl,
						VENDA_PEND_CV VendaPendCv,
						REDE Rede,
						LOJA_PECAS LojaPecas,
						FABRICANTES Fabricantes,
						TOT_REDE_TERC TotRedeTerc,
						OUTRAS_COMPRAS OutrasCompras,
						COMPRAS_ESPEC ComprasEspec,
						GERENTES Gerentes,
						ADM_OUTROS AdmOutros,
						BALCAO_VAREJO BalcaoVarejo,
						BALCAO_OFICINA BalcaoOficina,
						VENDA_ATACADO VendaAtacado,
						VENDA_ACESSORIO VendaAcessorio,
						TOT_GERAL TotGeral,
						VEIC_VENDIDOS VeicVendidos,
						VEIC_PAS_OFIC VeicPasOfic,
						ESTOQUE_31_12 Estoque3112,
						PEC_ACES_31_12 PecAces3112,
						OUTROS_31_12 Outros3112,
						PEC_ACES_TE PecAcesTe,
						OUTROS_TE OutrosTe,
						PEC_ACES_TS PecAcesTs,
						OUTROS_TS OutrosTs,
						PEC_ACES_ORIG PecAcesOrig,
						DTA_TRANSMISSAO DtaTransmissao,
						NUM_TRANSMISSAO NumTransmissao
					FROM VWB_PPA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ANO_REF = :AnoRef
					AND MES_REF = :MesRef";

            // Passing the base model itself as the parameter object binds :Empresa, :Revenda,
            // :AnoRef and :MesRef from its properties of the same names.
            return DbContext.Obter<VwbPpaModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts registro after checking that its key is unused. Before binding registro as the
        /// parameter source, it truncates the dates on the caller's own object.
        /// </summary>
        public string CriaRegistroVwbPpa(VwbPpaModel registro, IDbTransaction transaction = null) {
            // Throws with code 412 if a row with this key already exists; the arguments go month
            // before year, matching ValidaRegistro's signature rather than the column order.
            ValidaRegistro(registro.Empresa, registro.Revenda, registro.MesRef, registro.AnoRef);	

            // Keeps only the date part, so a fill-in time of 14:30 is stored as midnight of the
            // same day.
            registro.DtaPreenchim = registro.DtaPreenchim.Date;
               // DtaTransmissao is nullable; a null value skips truncation and is bound as it is.
               if (registro.DtaTransmissao != null)
               {
                  registro.DtaTransmissao = registro.DtaTransmissao.Value.Date;
               }
               

            // The column list and VALUES list are positional pairs, and each :Name is read from
            // the registro property of that name, so a new column must be added to both lists in
            // the same position.
            string sql = $@"INSERT INTO VWB_PPA (
					EMPRESA,
					REVENDA,
					ANO_REF,
					MES_REF,
					DTA_PREENCHIM,
					NOME_RESPONS,
					MOD1_GOV_VL,
					MOD1_GOV_CV,
					FROTISTA1_VL,
					FROTISTA1_CV,
					SEGURADORA1_VL,
					SEGURADORA1_CV,
					LOJ1_PECAS_VL,
					LOJ1_PECAS_CV,
					OFIC1_INDEP_VL,
					OFIC1_INDEP_CV,
					REDE1_OUTRO_VL,
					REDE1_OUTRO_CV,
					CLI1_BALCAO_VL,
					CLI1_BALCAO_CV,
					MOD2_GOV_VL,
					MOD2_GOV_CV,
					FROTISTA2_VL,
					FROTISTA2_CV,
					SEGURADORA2_VL,
					SEGURADORA2_CV,
					DEMAIS_CLI_VL,
					DEMAIS_CLI_CV,
					GARANTIA_VL,
					GARANTIA_CV,
					CONSUMO_VL,
					CONSUMO_CV,
					ACESSORIOS_VL,
					ACESSORIOS_CV,
					TOT_PEC_ACE_VL,
					TOT_PEC_ACE_CV,
					OUTRA_VENDA_VL,
					OUTRA_VENDA_CV,
					TOT_GERAL_VL,
					TOT_GERAL_CV,
					VENDA_PEND_VL,
					VENDA_PEND_CV,
					REDE,
					LOJA_PECAS,
					FABRICANTES,
					TOT_REDE_TERC,
					OUTRAS_COMPRAS,
					COMPRAS_ESPEC,
					GERENTES,
					ADM_OUTROS,
					BALCAO_VAREJO,
					BALCAO_OFICINA,
					VENDA_ATACADO,
					VENDA_ACESSORIO,
					TOT_GERAL,
					VEIC_VENDIDOS,
					VEIC_PAS_OFIC,
					ESTOQUE_31_12,
					PEC_ACES_31_12,
					OUTROS_31_12,
					PEC_ACES_TE,
					OUTROS_TE,
					PEC_ACES_TS,
					OUTROS_TS,
					PEC_ACES_ORIG,
					DTA_TRANSMISSAO,
					NUM_TRANSMISSAO)
					VALUES (
					:Empresa,
					:Revenda,
					:AnoRef,
					:MesRef,
					:DtaPreenchim,
					:NomeRespons,
					:Mod1GovVl,
					:Mod1GovCv,
					:Frotista1Vl,
					:Frotista1Cv,
					:Seguradora1Vl,
					:Seguradora1Cv,
					:Loj1PecasVl,
					:Loj1PecasCv,
					:Ofic1IndepVl,
					:Ofic1IndepCv,
					:Rede1OutroVl,
					:Rede1OutroCv,
					:Cli1BalcaoVl,
					:Cli1BalcaoCv,
					:Mod2GovVl,
					:Mod2GovCv,
					:Frotista2Vl,
					:Frotista2Cv,
					:Seguradora2Vl,
					:Seguradora2Cv,
					:DemaisCliVl,
					:DemaisCliCv,
					:GarantiaVl,
					:GarantiaCv,
					:ConsumoVl,
					:ConsumoCv,
					:AcessoriosVl,
					:AcessoriosCv,
					:TotPecAceVl,
					:TotPecAceCv,
					:OutraVendaVl,
					:OutraVendaCv,
					:TotGeralVl,
					:TotGeralCv,
					:VendaPendVl,
					:VendaPendCv,
					:Rede,
					:LojaPecas,
					:Fabricantes,
					:TotRedeTerc,
					:OutrasCompras,
					:ComprasEspec,
					:Gerentes,
					:AdmOutros,
					:BalcaoVarejo,
					:BalcaoOficina,
					:VendaAtacado,
					:VendaAcessorio,
					:TotGeral,
					:VeicVendidos,
					:VeicPasOfic,
					:Estoque3112,
					:PecAces3112,
					:Outros3112,
					:PecAcesTe,
					:OutrosTe,
					:PecAcesTs,
					:OutrosTs,
					:PecAcesOrig,
					:DtaTransmissao,
					:NumTransmissao)";

            // Execute returns the affected row count, which is 1 for this single-row insert. A
            // count of 0 becomes a BeltaroException with code 412 instead of a success message.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                throw new BeltaroException("Nenhum registro foi gravado", null, 412);
        }

        /// <summary>
        /// Rewrites the row found by identificadorRegistro with every value in registro, including
        /// the four key columns, so an update can also move a row to a new key.
        /// </summary>
        public string AlteraRegistroVwbPpa(VwbPpaModel registro, VwbPpaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            
            // Checks for a clash only when some key part changes, since with an unchanged key the
            // lookup would find the row being updated and reject it. For example, changing MesRef
            // from 3 to 4 checks whether month 4 is already taken.
            if(registro.Empresa != identificadorRegistro.Empresa || registro.Revenda != identificadorRegistro.Revenda || registro.MesRef != identificadorRegistro.MesRef || registro.AnoRef != identificadorRegistro.AnoRef)
            {
                ValidaRegistro(registro.Empresa, registro.Revenda, registro.MesRef, registro.AnoRef);
            }

            registro.DtaPreenchim = registro.DtaPreenchim.Date;
               // Applies the same date truncation as CriaRegistroVwbPpa, so both paths store dates
               // alike.
               if (registro.DtaTransmissao != null) {
                  registro.DtaTransmissao = registro.DtaTransmissao.Value.Date;
               }
               

            // SET binds the new values from registro, while WHERE uses the Original* parameters,
            // which the VwbPpaUpdateModel built below must expose from identificadorRegistro.
            string sql = $@"UPDATE VWB_PPA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ANO_REF = :AnoRef,
						MES_REF = :MesRef,
						DTA_PREENCHIM = :DtaPreenchim,
						NOME_RESPONS = :NomeRespons,
						MOD1_GOV_VL = :Mod1GovVl,
						MOD1_GOV_CV = :Mod1GovCv,
						FROTISTA1_VL = :Frotista1Vl,
						FROTISTA1_CV = :Frotista1Cv,
						SEGURADORA1_VL = :Seguradora1Vl,
						SEGURADORA1_CV = :Seguradora1Cv,
						LOJ1_PECAS_VL = :Loj1PecasVl,
						LOJ1_PECAS_CV = :Loj1PecasCv,
						OFIC1_INDEP_VL = :Ofic1IndepVl,
						OFIC1_INDEP_CV = :Ofic1IndepCv,
						REDE1_OUTRO_VL = :Rede1OutroVl,
						REDE1_OUTRO_CV = :Rede1OutroCv,
						CLI1_BALCAO_VL = :Cli1BalcaoVl,
						CLI1_BALCAO_CV = :Cli1BalcaoCv,
						MOD2_GOV_VL = :Mod2GovVl,
						MOD2_GOV_CV = :Mod2GovCv,
						FROTISTA2_VL = :Frotista2Vl,
						FROTISTA2_CV = :Frotista2Cv,
						SEGURADORA2_VL = :Seguradora2Vl,
						SEGURADORA2_CV = :Seguradora2Cv,
						DEMAIS_CLI_VL = :DemaisCliVl,
						DEMAIS_CLI_CV = :DemaisCliCv,
						GARANTIA_VL = :GarantiaVl,
						GARANTIA_CV = :GarantiaCv,
						CONSUMO_VL = :ConsumoVl,
						CONSUMO_CV = :ConsumoCv,
						ACESSORIOS_VL = :AcessoriosVl,
						ACESSORIOS_CV = :AcessoriosCv,
						TOT_PEC_ACE_VL = :TotPecAceVl,
						TOT_PEC_ACE_CV = :TotPecAceCv,
						OUTRA_VENDA_VL = :OutraVendaVl,
						OUTRA_VENDA_CV = :OutraVendaCv,
						TOT_GERAL_VL = :TotGeralVl,
						TOT_GERAL_CV = :TotGeralCv,
						VENDA_PEND_VL = :VendaPendVl,
						VENDA_PEND_CV = :VendaPendCv,
						REDE = :Rede,
						LOJA_PECAS = :LojaPecas,
						FABRICANTES = :Fabricantes,
						TOT_REDE_TERC = :TotRedeTerc,
						OUTRAS_COMPRAS = :OutrasCompras,
						COMPRAS_ESPEC = :ComprasEspec,
						GERENTES = :Gerentes,
						ADM_OUTROS = :AdmOutros,
						BALCAO_VAREJO = :BalcaoVarejo,
						BALCAO_OFICINA = :BalcaoOficina,
						VENDA_ATACADO = :VendaAtacado,
						VENDA_ACESSORIO = :VendaAcessorio,
						TOT_GERAL = :TotGeral,
						VEIC_VENDIDOS = :VeicVendidos,
						VEIC_PAS_OFIC = :VeicPasOfic,
						ESTOQUE_31_12 = :Estoque3112,
						PEC_ACES_31_12 = :PecAces3112,
						OUTROS_31_12 = :Outros3112,
						PEC_ACES_TE = :PecAcesTe,
						OUTROS_TE = :OutrosTe,
						PEC_ACES_TS = :PecAcesTs,
						OUTROS_TS = :OutrosTs,
						PEC_ACES_ORIG = :PecAcesOrig,
						DTA_TRANSMISSAO = :DtaTransmissao,
						NUM_TRANSMISSAO = :NumTransmissao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND ANO_REF = :OriginalAnoRef
					AND MES_REF = :OriginalMesRef";

            try
            {
                // Zero affected rows means no row had the original key; that case throws inside
                // the try.
                if (DbContext.Execute(sql, new VwbPpaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    throw new BeltaroException("Nenhum registro foi atualizado", null, 412);
            }
            catch (Exception ex)
            {
                // This catch takes any Exception, so it also catches the zero-rows
                // BeltaroException above. Callers therefore get this wrapped message, which
                // carries the inner text in ex.Message and the whole inner exception appended to
                // the message.
                throw new BeltaroException(ex, $"Erro ao atualizar registro na tabela 'VWB_PPA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex, ex.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Deletes the row with the given four-part key and reports how many rows were removed.
        /// </summary>
        public string ExcluiRegistroVwbPpa(int empresa, int revenda, int anoRef, int mesRef, IDbTransaction transaction = null) {
		     string sql = $@"DELETE FROM VWB_PPA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ANO_REF = :AnoRef
					AND MES_REF = :MesRef";

            try { 
                // A VwbPpaModel serves only as the parameter source, and the DELETE references
                // just its four key properties.
                int linhasExcluidas = DbContext.Execute(sql, new VwbPpaModel()
                {
                    Empresa = empresa, 
                    Revenda = revenda, 
                    AnoRef = anoRef, 
                    MesRef = mesRef
                }, transaction);

                // Example: one matching row gives "1 registro(s) excluído(s) com sucesso".
                if (linhasExcluidas > 0)
                    return linhasExcluidas + " registro(s) excluído(s) com sucesso";
                
                throw new BeltaroException("Nenhum registro foi excluído.", null, 412);
            }
            catch (Exception ex) {
                // As in the update, this catch also wraps the "nothing deleted" exception thrown
                // just above.
                throw new BeltaroException(ex, $"Erro ao excluir registro na tabela 'VWB_PPA'." + ex, ex.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Throws BeltaroException with code 412 when a row with this key already exists and
        /// returns normally otherwise; note the parameter order is month before year.
        /// </summary>
        public void ValidaRegistro(int empresa, int revenda, int mes, int ano) {
            var vwbPpaBaseModel = new VwbPpaBaseModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                MesRef = mes,
                AnoRef = ano
            };

            // The lookup is made without a transaction, so it does not run inside any transaction
            // that the insert or update caller passed.
            if (ObterRegistroVwbPpa(vwbPpaBaseModel) != null)
            {
                throw new BeltaroException($"Já existe um registro com o Mês Código {mes} e o ano {ano} nessa empresa.", null, 412);
            }
        }

        /// <summary>
        /// Builds a fixed twelve-entry month picker, with codes 1 to 12 and Portuguese names,
        /// configured for multiple choice.
        /// </summary>
        public SelRegistroListaFixa<SelRegistroListaFixaModel> SelRegistroMes()
        {
            // fChaveTipoString set to false marks the key column "Código" as non-string; the
            // separators "." and "," are handed to SelRegistroListaFixa, which decides how they
            // are used.
            var selRegistro = new SelRegistroListaFixa<SelRegistroListaFixaModel>
            {
                fCaption = "Mês",
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] {
                        "Código",
                        "Descrição",
                    },
                fIndice = 0,
                fMultiplaEscolha = true,
            };

            var registros = new List<SelRegistroListaFixaModel>()
            {
                new SelRegistroListaFixaModel(1, "Janeiro"),
                new SelRegistroListaFixaModel(2, "Fevereiro"),
                new SelRegistroListaFixaModel(3, "Março"),
                new SelRegistroListaFixaModel(4, "Abril"),
                new SelRegistroListaFixaModel(5, "Maio"),
                new SelRegistroListaFixaModel(6, "Junho"),
                new SelRegistroListaFixaModel(7, "Julho"),
                new SelRegistroListaFixaModel(8, "Agosto"),
                new SelRegistroListaFixaModel(9, "Setembro"),
                new SelRegistroListaFixaModel(10, "Outubro"),
                new SelRegistroListaFixaModel(11, "Novembro"),
                new SelRegistroListaFixaModel(12, "Dezembro")
            };

            // The rows come from the in-memory list above, and listaAtributos names the two model
            // attributes read for the two columns.
            return selRegistro.SelRegistroDadosMocados(
                dados: registros,
                listaAtributos: new List<string> { "codigo", "descricao" },
                config: selRegistro
            );
        }

        /// <summary>
        /// Exports the row for filtro's key as a two-line fixed-width file named MntPPA.txt in the
        /// revenda's file directory, replacing any earlier file of that name.
        /// </summary>
        public string Exportar(VwbPpaBaseModel filtro)
        {
            // If no report matches the filter, the result is null and the export stops here,
            // leaving any earlier export in place.
            var arquivo = ObterRegistroVwbPpa(filtro);
            if (arquivo == null)
                throw new BeltaroException("Nenhum registro encontrado para exportar.", null, 412);
            // GerRevendaModulo is built from the filter's empresa and revenda here only to obtain
            // DirArquivos.
            var revenda = new GerRevendaModulo(filtro.Empresa, filtro.Revenda);

            string diretorio = revenda.DirArquivos;
            string nomeArquivo = Path.Combine(diretorio, $"MntPPA.txt");

            // Creating the directory when it is absent lets the first export of a revenda succeed.
            if (!Directory.Exists(diretorio))
            {
                Directory.CreateDirectory(diretorio);
            }

            // Deleting an existing file first means the output holds only this export.
            if (File.Exists(nomeArquivo))
            {
                File.Delete(nomeArquivo);
            }

            // A StreamWriter opened with only a path writes UTF-8 without a byte order mark.
            // Leaving the using block disposes it, which flushes both lines even though the return
            // sits inside the block.
            using (StreamWriter writer = new StreamWriter(nomeArquivo))
            {

                // Header widths are 6, 4, 32 and 12 characters; for example, "Mês" padded to 4
                // becomes "Mês ".
                writer.WriteLine("Ano".PadRight(6) + "Mês".PadRight(4) + "Nome Responsável".PadRight(32) + "Data Transmissão".PadRight(12));
                // The data line uses widths 6, 4, 32 and 10, so month 7 becomes "7   ". With no
                // DtaTransmissao, the ?. chain yields null, concatenation adds nothing, and the
                // line ends after the padded name.
                writer.WriteLine(arquivo.AnoRef.ToString().PadRight(6) + arquivo.MesRef.ToString().PadRight(4) + arquivo.NomeRespons.PadRight(32) + arquivo.DtaTransmissao?.ToString("dd/MM/yyyy").PadRight(10));
                // The returned message includes the full path of the file written.
                return $"O arquivo {nomeArquivo} foi gerado com sucesso.";
            }
        }
    }
}
