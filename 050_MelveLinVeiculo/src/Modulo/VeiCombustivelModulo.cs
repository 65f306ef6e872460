/*
 * Reads and edits the VEI_COMBUSTIVEL fuel table. It builds fuel selection dialogs, lists fuels,
 * looks up a fuel's description, checks whether a code exists and updates the ID_ICARROS column.
 * Some queries run through the injected DbContext and others through the Conexao singleton. Only
 * the char description lookup and the existence check take an optional transaction. GetSelect
 * holds the column aliases shared by both list methods.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiCombustivelModulo : BaseModulo
    {
        /// <summary>
        /// Holds the keys already chosen; SelRegistroVeiCombustivel reads it from the filter
        /// instance it receives, not from the instance it is called on.
        /// </summary>
        public string Selecionados { get; set; }

        public VeiCombustivelModulo() : this(null) { }

        public VeiCombustivelModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// With the default indice 0 the key field stays the compound "Combustível;Descrição" and
        /// no separate description field is set. fIndice is 0 whatever indice is.
        /// </summary>
        public SelRegistro SelRegistroVeiCombustivel(Modulo.VeiCombustivelModulo pFiltro, int indice = 0, bool multiplaEscolha = false)
        {
            var SqlCombustivel = @" select COMBUSTIVEL, DES_COMBUSTIVEL
                           from VEI_COMBUSTIVEL
                       order by DES_COMBUSTIVEL ";

            var fSelRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Combustível;Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                fCommandText = SqlCombustivel,
                Colunas = new string[2] { "Combustível", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // With indice 1 the key is only the code column and the description goes to its own
            // field.
            if (indice == 1)
            {
                fSelRegistro.fCampoChave = "Combustível";
                fSelRegistro.fCampoDescricao = "Descrição";
            }

            // Runs the query and fills the dialog before it is returned.
            fSelRegistro.execute();

            return fSelRegistro;
        }

        public VeiCombustivelModel[] GetCombustivel()
        {
            string selectScript = GetSelect() + " order by COMBUSTIVEL";
            return Conexao.GetInstance().ObterLista<VeiCombustivelModel>(selectScript, true).ToArray();
        }

        /// <summary>
        /// Binds :CodigoICarros from model.CodigoICarros and :Codigo from the Codigo argument.
        /// </summary>
        public void PutCombustivel(VeiCombustivelModel model, string Codigo)
        {
            string selectScript = @"Update VEI_COMBUSTIVEL
                                 set ID_ICARROS = :CodigoICarros
                                 where COMBUSTIVEL = :Codigo ";
            // Writes Codigo into the caller's model so that :Codigo binds to it; the caller sees
            // this change.
            model.Codigo = Codigo;
            Conexao.GetInstance().Execute<VeiCombustivelModel>(selectScript, model);
        }

        /// <summary>
        /// Renames each column to a model property name so both list methods can map rows by name.
        /// </summary>
        private string GetSelect()
        {
            return @"select COMBUSTIVEL as Codigo,
                             DES_COMBUSTIVEL as Descricao, 
                             COD_RENAVAM as CodigoRenavam,
                             COMB_PPS_VW as CombPPSVw,
                             ID_ICARROS as CodigoICarros
                      from VEI_COMBUSTIVEL";
        }

        /// <summary>
        /// Takes a string code and uses DbContext without a transaction; the char overload below
        /// does the same lookup inside an optional transaction.
        /// </summary>
        public string GetDesCombustivel(string combustivel)
        {
            string selectScript = @"select DES_COMBUSTIVEL 
                            from VEI_COMBUSTIVEL 
                           where COMBUSTIVEL = :combustivel ";
            var retorno = DbContext.ExecuteScalar<string>(selectScript, new { combustivel = combustivel });

            return retorno;
        }
        public List<TipoGenericoModel> GetListaCombustivelSimples()
        {
            string selectScript = GetSelect() + " order by DES_COMBUSTIVEL";
            return Conexao.GetInstance().ObterLista<TipoGenericoModel>(selectScript, true);
        }

        public string GetDesCombustivel(char combustivel, IDbTransaction transaction = null)
        {
            string selectScript = @"SELECT 
						DES_COMBUSTIVEL DesCombustivel
					FROM VEI_COMBUSTIVEL 
					WHERE 
						COMBUSTIVEL = :Combustivel ";

            return DbContext.ExecuteScalar<string>(selectScript, new
            {
                Combustivel = combustivel
            }, transaction);
        }

        /// <summary>
        /// Passes the table, the filter clause and its parameter to the base existence check.
        /// </summary>
        public bool ExisteRegistro(string pCombustivel, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("VEI_COMBUSTIVEL", "COMBUSTIVEL = :Combustivel", new
            {
                Combustivel = pCombustivel
            }, transaction);
        }

        /// <summary>
        /// Builds a fixed-list dialog of the fuels whose codes do not appear in
        /// pFiltro.Desconsiderar, with multiple choice on by default.
        /// </summary>
        public SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel> SelRegistroVeiCombustivelDesconsiderar(VeiCombustivelSelRegistroDesconsiderarModel pFiltro, bool multiplaEscolha = true)
        {
            // Flattens entries that may hold comma-separated codes and skips null or empty ones.
            // For ["G,D", "", "A"] it yields G, D, A. Codes are not trimmed, so "G, D" yields "
            // D".
            IEnumerable<string> ObterCombustivelDesconsiderar(List<string> f)
            {
                IEnumerable<string> result = new string[] { };
                f.Where(x => !string.IsNullOrEmpty(x)).ToList().ForEach(resultadoSelDesconsiderar =>
                {
                    string[] primeiroNivelSplit = resultadoSelDesconsiderar.Split(",");
                    result = result.Concat(primeiroNivelSplit);
                });

                return result;
            }

            IEnumerable<string> desconsiderar = ObterCombustivelDesconsiderar(pFiltro.Desconsiderar);
            string SqlCombustivel()
            {
                // Adds the NOT IN filter only when there are codes to exclude. With an empty list
                // every fuel is returned, though the parameter is still passed.
                string whereDesconsiderar = desconsiderar.Any() ? " WHERE COMBUSTIVEL NOT IN :Combustivel" : string.Empty;

                return $@"   SELECT
	                                        COMBUSTIVEL codigo,
	                                        DES_COMBUSTIVEL descricao
                                        FROM
	                                        VEI_COMBUSTIVEL                                
	                                    { whereDesconsiderar}
                                        ORDER BY
	                                        COMBUSTIVEL";
            }

            // The query aliases codigo and descricao match the column names passed to
            // SelRegistroDadosMocados below.
            var listaCombustivel = DbContext.ObterLista<SelRegistroListaFixaStringCodigoModel>(SqlCombustivel(), new { Combustivel = desconsiderar });
            var fSelRegistro = new SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel>()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
                fCaption = "Selecione o Combustível",
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                Colunas = new[] { "Código", "Descrição" }
            };

            // Fills the dialog from the rows already loaded, not from a command text, using the
            // codigo and descricao fields.
            return fSelRegistro.SelRegistroDadosMocados(listaCombustivel, new List<string>{"codigo", "descricao" },fSelRegistro);

        }
    }
}
