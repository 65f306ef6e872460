namespace MelveLin.Application.Oficina.Modulo
{
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Every method accepts an optional transaction, so several of these steps can be committed or
    /// rolled back together by the caller.
    /// </summary>
    public class OfiVwOsModulo : BaseModulo
    {
        /// <summary>
        /// This constructor passes a null context to BaseModulo.
        /// </summary>
        public OfiVwOsModulo() : this(null)
        {
        }

        public OfiVwOsModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }

        /// <summary>
        /// Método que obtem dados da OfiVwOs se necessário
        /// </summary>
        /// <param name="chassi">Recebe  chassi</param>
        /// <param name="transaction">Transação da chamada</param>
        public List<OfiVwOsBaseModel> ObterVWOrdemServico(string chassi, IDbTransaction transaction = null)
        {
            // Only one chassis is returned, so ordering by CHASSI does not change the order;
            // DTA_EMISSAO DESC puts the newest order first. Rows with the same issue date have no
            // defined relative order.
            string select = @"select CHASSI as Chassi,
                                  DTA_EMISSAO as DataEmissao,
                                  USUARIO as Usuario,
                                  EMPRESA as Empresa,
                                  REVENDA as Revenda,
                                  NOME_REVENDA as NomeRevenda,
                                  NRO_OS as NumeroOs,
                                  KILOMETRAGEM as Kilometragem,
                                  DN as DN
                             from OFI_VW_OS
                            where CHASSI = :chassi
                         order by CHASSI, DTA_EMISSAO DESC";
            // The anonymous object's property name must stay "chassi" to bind the :chassi
            // placeholder. An unknown chassis yields an empty list.
            return DbContext.ObterLista<OfiVwOsBaseModel>(select, new { chassi }, transaction, true);
        }

        /// <summary>
        /// Método que persiste dados da OfiVwOs se necessário
        /// </summary>
        /// <param name="registro">Recebe parametros da OfiVwOs</param>
        /// <param name="transaction">Transação da chamada</param>
        public void InserirVWOrdemServico(OfiVwOsBaseModel registro, IDbTransaction transaction = null)
        {
            // The :Name placeholders bind to the same-named properties of OfiVwOsBaseModel, so
            // renaming a model property breaks this statement.
            string insert = @"insert into OFI_VW_OS (CHASSI, 
                                                  DTA_EMISSAO,
                                                  USUARIO,
                                                  EMPRESA,
                                                  REVENDA,
                                                  NOME_REVENDA,
                                                  NRO_OS,
                                                  KILOMETRAGEM,
                                                  DN
                                                 )
                                          values (:Chassi,
                                                  :DataEmissao,
                                                  :Usuario,
                                                  :Empresa,
                                                  :Revenda,
                                                  :NomeRevenda,
                                                  :NumeroOs,
                                                  :Kilometragem,
                                                  :DN
                                                 )";
            DbContext.Execute(insert, registro, transaction, true);

        }
        /// <summary>
        /// Método que altera dados da OfiVwOs se necessário
        /// </summary>
        /// <param name="registro">Recebe parametros da OfiVwOs</param>
        /// <param name="transaction">Transação da chamada</param>
        public void AlterarVWOrdemServico(OfiVwOsBaseModel registro, IDbTransaction transaction = null)
        {
            // CHASSI and DTA_EMISSAO identify the row and are not updated; to change either,
            // delete the old row and insert a new one. If no row matches both values, nothing
            // changes and no error is raised here.
            string update = @"update OFI_VW_OS
                              set USUARIO = :Usuario,
								  EMPRESA = :Empresa,
								  REVENDA = :Revenda,
								  NOME_REVENDA = :NomeRevenda,
								  NRO_OS = :NumeroOs,
								  KILOMETRAGEM = :Kilometragem,
								  DN = :DN
                            where CHASSI = :Chassi
							  and DTA_EMISSAO = :DataEmissao";
            DbContext.Execute(update, registro, transaction, true);

        }
        /// <summary>
        /// Método que exclui dados da OfiVwOs se necessário
        /// </summary>
        /// <param name="registro">Recebe parametros da OfiVwOs</param>
        /// <param name="transaction">Transação da chamada</param>
        public void ExcluirVWOrdemServico(OfiVwOsExcluirModel registro, IDbTransaction transaction = null)
        {
            // Rows are keyed here by chassis plus issue date, so every row of that chassis with
            // that exact DataEmissao is removed; the other columns in the model play no part in
            // the match.
            string delete = @"delete from OFI_VW_OS
                            where CHASSI = :Chassi
							  and DTA_EMISSAO = :DataEmissao";
            DbContext.Execute(delete, registro, transaction, true);
        }

        /// <summary>
        /// Método que faz o delete na tabela OFI_VW_OS
        /// </summary>
        /// <param name="empresa">Recebe empresa</param>
        /// <param name="revenda">Recebe revenda</param>
        /// <param name="nroOS">Recebe número da OS</param>
        /// <param name="chassi">Recebe o chassi</param>
        /// <param name="transaction">Transação da chamada</param>
        public void DeletaVwOs(int empresa, int revenda, int nroOS, string chassi, IDbTransaction transaction = null)
        {
            // This removes by company, dealer, order number and chassis, so it can remove rows
            // that ObterVWOrdemServico would show under different issue dates, as long as all four
            // values match.
            DbContext.Execute(@"DELETE from OFI_VW_OS
                                                  where EMPRESA = :empresa
                                                    and REVENDA = :revenda
                                                    and NRO_OS = :nroOS
                                                    and CHASSI = :chassi", new { empresa, revenda, nroOS, chassi }, transaction, true);
        }
    }
}
