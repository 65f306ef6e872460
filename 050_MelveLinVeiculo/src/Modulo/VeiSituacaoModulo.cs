/*
 * Serves VEI_SITUACAO rows of a company in three shapes: a code/description list for combos, one
 * full record by company and code, and configured SelRegistro pickers. Each picker method fills a
 * new SelRegistro with key column, separators, column headers, selected keys and a SQL query. It
 * then calls execute() and returns that same object. SelRegistroSituacao lets an index argument
 * swap the query, key header and ordering among several layouts.
 */
namespace MelveLin.Veiculo.Modulo
{
    using MelveLin.DTO.Models.Veiculo;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;
    using System.Collections.Generic;
    using System.Linq;


    public class VeiSituacaoModulo : BaseModulo
    {
        /// <summary>
        /// The context is optional, so a call with no argument passes null to BaseModulo.
        /// </summary>
        public VeiSituacaoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        #region Combos

        public List<ComboVeiSituacao> ComboVeiSituacao(int empresa)
        {
            var commandText = @"select SITUACAO as Situacao,
                                        DES_SITUACAO as DesSituacao
                                from VEI_SITUACAO
                                where EMPRESA = :empresa order by SITUACAO";

            return DbContext.ObterLista<ComboVeiSituacao>(commandText, new { empresa });
        }
        #endregion

        /// <summary>
        /// Fetches one row by company and code, both bound as parameters. Each column alias names
        /// the model property it fills.
        /// </summary>
        public VeiSituacaoModel ObterRegistroVeiSituacao(int empresa, string situacao)
        {
            string commandText = @"SELECT 
						EMPRESA Empresa,
						SITUACAO Situacao,
						DES_SITUACAO DesSituacao,
						LOCALIZACAO Localizacao,
						DISP_VENDA DispVenda,
						DISP_GARANTIA DispGarantia,
						DISP_OUTRA_SAIDA DispOutraSaida,
						ACEITA_LANCAMENTO AceitaLancamento,
						AUTORIZAR_ABRIR_OS_EXT AutorizarAbrirOsExt,
						AUTORIZAR_ABRIR_OS_INT AutorizarAbrirOsInt,
						AUTORIZAR_ABRIR_OS_REV AutorizarAbrirOsRev,
						AUTORIZAR_ABRIR_OS_GAR AutorizarAbrirOsGar,
						PRAZO_CONSIDERA_VD PrazoConsideraVd,
						DISP_ENTRADA DispEntrada,
						STATUS_SALESFORCE StatusSalesforce
					FROM VEI_SITUACAO 
					WHERE 
						EMPRESA = :empresa
					AND SITUACAO = :situacao ";

            return DbContext.Obter<VeiSituacaoModel>(commandText, new { empresa, situacao });
        }

        /// <summary>
        /// Builds a picker whose second column joins code and description with ' - ', so code N
        /// with description Novo shows "N - Novo". The CASTs turn the pieces into VARCHAR before
        /// the || concatenation.
        /// </summary>
        public SelRegistro SelRegistroVeiSituacao(SelRegistroVeiSituacaoRequest pFiltro, bool multiplaEscolha = true)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = true;
            selRegistro.fCampoChave = "Situação";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new string[2] { "Situação", "Descrição" };
            selRegistro.fCommandText = $@"select SITUACAO, CAST(SITUACAO AS VARCHAR(13)) || CAST(' - ' AS VARCHAR(3)) || DES_SITUACAO as DESCRICAO from VEI_SITUACAO where EMPRESA = {pFiltro.Empresa} order by SITUACAO ";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// multiplaEscolha and pFiltro.Selecionados are set before the switch, and no case touches
        /// them, so they apply to every layout.
        /// </summary>
        public SelRegistro SelRegistroSituacao(SelRegistroVeiSituacaoRequest pFiltro, bool multiplaEscolha = true, int indice = 0)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = true;
            selRegistro.fCampoChave = "Sit.";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.Colunas = new string[3] { "Sit.", "Descrição", "Localização" };
            selRegistro.fCommandText = $@"select SITUACAO, 
                                                 DES_SITUACAO,
                                                 LOCALIZACAO
                                           from VEI_SITUACAO
                                          where EMPRESA = {pFiltro.Empresa}";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;

            // With indice 0, or any value other than 1, 2 or 3, no case runs. The default
            // three-column layout keyed by "Sit.", with no ORDER BY, is then executed.
            switch (indice)
            {
                case 1:
                    {
                        // Layout 1 treats the key as non-string, orders by code and names the
                        // description column through fCampoDescricao.
                        selRegistro.fChaveTipoString = false;
                        selRegistro.fCampoChave = "Situação";
                        selRegistro.Colunas = new string[2] { "Situação", "Descrição" };
                        selRegistro.fCommandText = $@"select SITUACAO,
                                                         DES_SITUACAO
                                                   from VEI_SITUACAO
                                                  where EMPRESA = {pFiltro.Empresa}
                                                  order by SITUACAO";
                        selRegistro.fCampoDescricao = "Descrição";
                        break;
                    }
                case 2:
                    {
                        // Layout 2 keeps a string key headed "Código", sorts by description
                        // instead of code, and leaves fCampoDescricao unset.
                        selRegistro.fChaveTipoString = true;
                        selRegistro.fCampoChave = "Código";
                        selRegistro.Colunas = new string[2] { "Código", "Descrição" };
                        selRegistro.fCommandText = $@"select SITUACAO,
                                                         DES_SITUACAO
                                                    from VEI_SITUACAO
                                                   where EMPRESA = {pFiltro.Empresa}
                                                   order by DES_SITUACAO";
                        break;
                    }
                case 3:
                    {
                        selRegistro.fChaveTipoString = false;
                        selRegistro.fCampoChave = "Tipo Sit";
                        selRegistro.Colunas = new string[2] { "Tipo Sit", "Descrição" };
                        // Layout 3 is layout 1 plus an optional exclusion. A non-empty
                        // TipoDesconsiderar adds SITUACAO <> '…' with single quotes doubled, so
                        // A'B is written as 'A''B'; null or empty adds nothing.
                        selRegistro.fCommandText = $@"select SITUACAO,
                                                         DES_SITUACAO
                                                    from VEI_SITUACAO
                                                   where EMPRESA = {pFiltro.Empresa}
                                                   {(!string.IsNullOrEmpty(pFiltro.TipoDesconsiderar) ? " and SITUACAO <> '" + pFiltro.TipoDesconsiderar.Replace("'", "''") + "' " : "")}                                                     
                                                   order by SITUACAO";
                        selRegistro.fCampoDescricao = "Descrição";
                        break;
                    }
            }
            // execute() runs on whichever layout the switch left in place.
            selRegistro.execute();
            return selRegistro;
        }
    }
}
