/*
 * Manages VEI_ITENS_SERIE rows, one OPCIONAL_SERIE value per empresa, modelo, edicao and ano
 * modelo, through the base DbContext. SalvarItensSerie is the write entry: it validates the key,
 * uses ObterRegistroVeiItensSerie to choose between InsertItensSerie and UpdateItensSerie, and
 * runs that write in a transaction it commits. Updates are addressed by the four Origem fields, so
 * a row's edition and model year can change while EMPRESA and MODELO stay as stored. Invalid input
 * is reported as BeltaroException with status 412.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.DTO;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using System.Reflection.PortableExecutable;
using MelveLin.Infra;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiItensSerieModulo : BaseModulo
    {
        private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
        private const string strEmpresa = "Nenhuma empresa informada!";
        private const string strModelo = "Nenhum modelo informado!";
        private const string strEdicao = "Nenhuma edição informada!";
        private const string strAnoModelo = "Nenhum ano do modelo informado!";
        private const string strItensSerieExistente = "Já existe item de serie com esta informações!!!!";
              
        #region Ações Customizadas

        /// <summary>
        /// The vehicle row gives modelo and, through its OFI_FICHA_SEGUIMENTO record joined by
        /// chassi, the edicao; the item-series row must match empresa, modelo and edicao.
        /// ANO_MODELO is not matched, so rows of several model years can qualify while
        /// ExecuteScalar yields one string.
        /// </summary>
        public string ObterOpcionalSerie(int empresa, string veiculo)
        {
            string strSQL = @"SELECT VIS.OPCIONAL_SERIE
             FROM VEI_ITENS_SERIE VIS, VEI_VEICULO VV 
              INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON VV.CHASSI = OFS.CHASSI 
              WHERE 
                VV.VEICULO = :veiculo
                AND VV.EMPRESA = :empresa
                AND VIS.EDICAO = OFS.EDICAO 
                AND VIS.MODELO = VV.MODELO 
                AND VIS.EMPRESA = VV.EMPRESA";
            return DbContext.ExecuteScalar<string>(strSQL, new { empresa, veiculo });
        }
        #endregion

        public List<VeiItensSerieModel> ObterVeiItensSerie(ObterVeiItensSerieRequestModel pFiltro)
        {
            // Empresa 0 and a blank Modelo are rejected with status 412 before any query runs.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException(strEmpresa, null, 412, "", null);
            }
            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException(strModelo, null, 412, "", null);
            }

            // Sorted by model year ascending and, within a year, edition descending; :Empresa and
            // :Modelo bind to the filter properties of the same names.
            string strSQL = @"select EMPRESA Empresa, 
                                    MODELO Modelo, 
                                    EDICAO Edicao, 
                                    ANO_MODELO AnoModelo, 
                                    OPCIONAL_SERIE OpcionalSerie
                              FROM VEI_ITENS_SERIE
                             WHERE EMPRESA = :Empresa
                                    AND MODELO = :Modelo
                             ORDER BY ANO_MODELO,EDICAO DESC";

            return DbContext.ObterLista<VeiItensSerieModel>(strSQL, pFiltro);
        }
        /// <summary>
        /// Looks up one row by all four key columns; callers in this class treat null as not found,
        /// and the optional transaction lets the read join a running one.
        /// </summary>
        public VeiItensSerieModel ObterRegistroVeiItensSerie(VeiItensSerieBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string strSQL = @"SELECT 
						EMPRESA Empresa,
						MODELO Modelo,
						EDICAO Edicao,
						ANO_MODELO AnoModelo,
						OPCIONAL_SERIE OpcionalSerie
					FROM VEI_ITENS_SERIE 
					WHERE 
						EMPRESA = :Empresa
					AND MODELO = :Modelo
					AND EDICAO = :Edicao
					AND ANO_MODELO = :AnoModelo";

            return DbContext.Obter<VeiItensSerieModel>(strSQL, identificadorRegistro, transaction);
        }
        public SalvarItensSerieResponseModel SalvarItensSerie(SalvarItensSerieRequestModel pFiltro, IDbTransaction transaction = null)
        {
            funcoesGerais.ValidaParametro(pFiltro.Registro.Empresa, pFiltro.Registro.AnoModelo, pFiltro.Registro.Modelo, pFiltro.Registro.Edicao);

            VeiItensSerieModel obterRegistro = null;

            // All four Origem values present means an existing key is being edited; if that origin
            // row exists the target key must be free or 412 is thrown, and if it does not exist
            // obterRegistro stays null and the record is inserted.
            if (pFiltro.EmpresaOrigem != null && pFiltro.AnoModeloOrigem != null &&  pFiltro.ModeloOrigem != null && pFiltro.EdicaoOrigem != null)
            {
                obterRegistro = this.ObterRegistroVeiItensSerie(new VeiItensSerieBaseModel()
                {
                    Empresa = pFiltro.EmpresaOrigem.Value,
                    Modelo = pFiltro.ModeloOrigem,
                    AnoModelo = pFiltro.AnoModeloOrigem.Value,
                    Edicao = pFiltro.EdicaoOrigem.Value
                }, null);

                if(obterRegistro != null)
                {
                    if ((this.ObterRegistroVeiItensSerie(new VeiItensSerieBaseModel()
                    {
                        Empresa = pFiltro.Registro.Empresa,
                        Modelo = pFiltro.Registro.Modelo,
                        AnoModelo = pFiltro.Registro.AnoModelo,
                        Edicao = pFiltro.Registro.Edicao
                    }, null)) != null)
                    {
                        throw new BeltaroException(strItensSerieExistente, null, 412, "", null);
                    }
                }
            }
            else
            {
                // Without origin values the target key decides: an existing row leads to the
                // update branch, a missing one to an insert.
                obterRegistro = this.ObterRegistroVeiItensSerie(new VeiItensSerieBaseModel()
                {
                    Empresa = pFiltro.Registro.Empresa,
                    Modelo = pFiltro.Registro.Modelo,
                    AnoModelo = pFiltro.Registro.AnoModelo,
                    Edicao = pFiltro.Registro.Edicao
                }, null);
            }

            // The lookups above ran outside any transaction; only the insert or update runs in
            // this one, opened here when the caller passed none.
            if (transaction == null)
                transaction = base.DbContext.IniciaTransacao();

            try
            {
                if (obterRegistro == null)
                {
                    InsertItensSerie(pFiltro, transaction);
                }
                else
                {
                    UpdateItensSerie(pFiltro, transaction);
                }

                // Commits the transaction in use, including one supplied by the caller.
                base.DbContext.FazCommit(transaction);
            }
            catch (BeltaroException e)
            {
                // A BeltaroException from the write rolls back and is rethrown as a new
                // BeltaroException with status 500 built from the original.
                base.DbContext.FazRollback(transaction);
                throw new BeltaroException(e, BeltaroException.MensagemResumida(e.ToString()), e.ToString(), new System.Diagnostics.StackTrace(true), 500, "", null);
            }
            return new SalvarItensSerieResponseModel() { Mensagem = "Registro salvo com sucesso" };
        }
        public void InsertItensSerie(SalvarItensSerieRequestModel pFiltro, IDbTransaction transaction = null)
        {
            string strSQL = @"INSERT INTO VEI_ITENS_SERIE (EMPRESA
	                                ,MODELO
	                                ,EDICAO
	                                ,ANO_MODELO
	                                ,OPCIONAL_SERIE)
                                VALUES (:Empresa
	                                ,:Modelo
	                                ,:Edicao
	                                ,:AnoModelo
	                                ,:OpcionalSerie)";

            // Registro supplies every parameter, so its property names must match :Empresa,
            // :Modelo, :Edicao, :AnoModelo and :OpcionalSerie.
            base.DbContext.Execute(strSQL, pFiltro.Registro, transaction);
        }
        public void UpdateItensSerie(SalvarItensSerieRequestModel pFiltro, IDbTransaction transaction = null)
        {
            funcoesGerais.ValidaParametro(pFiltro.Registro.Empresa, pFiltro.Registro.AnoModelo,pFiltro.Registro.Modelo,
                pFiltro.Registro.Edicao);

            // The origin key is validated too, since the WHERE clause is built only from it.
            funcoesGerais.ValidaParametroOrigem(pFiltro.EmpresaOrigem, pFiltro.AnoModeloOrigem, pFiltro.ModeloOrigem, pFiltro.EdicaoOrigem);

            // Only OPCIONAL_SERIE, EDICAO and ANO_MODELO are written; a row found by origin
            // 1/M/2020/3 can move to year 2021 edition 4, but a different EMPRESA or MODELO in
            // Registro is not applied.
            string strSQL = @"UPDATE VEI_ITENS_SERIE
                                    SET OPCIONAL_SERIE =:OpcionalSerie
                                    ,EDICAO = :Edicao
	                                ,ANO_MODELO = :AnoModelo
                                WHERE EMPRESA = :EmpresaOrigem
	                                AND MODELO = :ModeloOrigem
	                                AND ANO_MODELO = :AnoModeloOrigem
	                                AND EDICAO = :EdicaoOrigem";

            // The anonymous object takes its property names from the accessed members
            // (OpcionalSerie, EmpresaOrigem and so on), which is how each lines up with its :name
            // parameter.
            var parametros = new
            {
                pFiltro.Registro.OpcionalSerie,
                pFiltro.Registro.Edicao,
                pFiltro.Registro.AnoModelo,
                pFiltro.EmpresaOrigem,
                pFiltro.ModeloOrigem,
                pFiltro.AnoModeloOrigem,
                pFiltro.EdicaoOrigem
            };

            base.DbContext.Execute(strSQL, parametros, transaction);
        }
        /// <summary>
        /// Deletes one row by its full key inside its own transaction; any error rolls back and is
        /// rethrown, non-Beltaro errors wrapped with status 500.
        /// </summary>
        public void ExcluirItensSerie(VeiItensSerieBaseModel pFiltro)
        {
            DbTransaction transaction = DbContext.BeginTrasaction();

            try
            {
                string strSQL = @"DELETE FROM VEI_ITENS_SERIE
                                    WHERE EMPRESA = :Empresa
	                                    AND MODELO = :Modelo
	                                    AND ANO_MODELO = :AnoModelo
	                                    AND EDICAO = :Edicao";

                base.DbContext.Execute(strSQL, pFiltro, transaction);
            }
            catch (Exception ex)
            {
                base.DbContext.RollbackTransaction();
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true), 500, "", null);
            }
            // Commit runs only when the DELETE returned without throwing, because the catch always
            // rethrows.
            base.DbContext.CommitTransaction();
        }
    }
}
