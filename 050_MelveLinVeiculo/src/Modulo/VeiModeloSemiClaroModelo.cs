/*
 * Reads CODIGO_SEMI_CLARO codes for vehicle models from VEI_MODELO_SEMI_CLARO, joined to
 * VEI_MODELO on company and model. One method builds a SelRegistro from a filter that also fixes
 * both years, executes it and returns it. The other returns code and year rows for a company and
 * model through the database context.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiModeloSemiClaroModelo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, so any handling of a missing context is
        /// left to BaseModulo.
        /// </summary>
        public VeiModeloSemiClaroModelo() : this(null)
        {
        }

        public VeiModeloSemiClaroModelo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Only rows matching the company, the model and both years come back, ordered by code and
        /// then by model; multiplaEscolha is passed to the selection object as given.
        /// </summary>
        public SelRegistro SelRegistroCodigoSemiClaro(SelRegistroCodigoSemiClaroModel pFiltro, bool multiplaEscolha = false)
        {
            string sql = @$"   select VMS.CODIGO_SEMI_CLARO, VMS.MODELO
                              from VEI_MODELO_SEMI_CLARO VMS
                             inner join VEI_MODELO VM on (VM.EMPRESA = VMS.EMPRESA and
                                                         VM.MODELO = VMS.MODELO)
                             where VM.EMPRESA = {pFiltro.Empresa}
                               and VM.MODELO = '{pFiltro.Modelo?.Replace("'", "''")}'
                               and VMS.ANO_FABRICACAO = {pFiltro.AnoFabricacao}
                               and VMS.ANO_MODELO = {pFiltro.AnoModelo}
                             order by VMS.CODIGO_SEMI_CLARO, VMS.MODELO ";

            // The code column is the key and the model column the description, and the earlier
            // choices in pFiltro.Selecionados go in with the query.
            SelRegistro selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = multiplaEscolha,
                fCampoChave = "Codigo Semi-Claro.",
                fCampoDescricao = "Modelo",
                Colunas = new string[] { "Codigo Semi-Claro", "Modelo" },
                fCommandText = sql,
                fSelecionados = pFiltro.Selecionados
            };
            // The query runs before the object is returned.
            selRegistro.execute();

            return selRegistro;
        }

        public List<VeiModeloSemiClaroBaseModel> ObterListaVeiModeloSemiClaro(int empresa, string modelo)
        {
            // Unlike the selection query, this one has no year filter, so every year of the model
            // is listed, and company and model are bound as parameters.
            string sql = @"select VMS.CODIGO_SEMI_CLARO CodigoSemiClaro, 
                         VMS.ANO_FABRICACAO AnoFabricacao, 
                         VMS.ANO_MODELO AnoModelo
                    from VEI_MODELO_SEMI_CLARO VMS
                   inner join VEI_MODELO VM on (VM.EMPRESA = VMS.EMPRESA and
                                                VM.MODELO  = VMS.MODELO) 
                   where VMS.EMPRESA = :empresa
                     and VMS.MODELO = :modelo ";

            // The anonymous object's empresa and modelo members supply the :empresa and :modelo
            // values.
            return this.DbContext.ObterLista<VeiModeloSemiClaroBaseModel>(sql, new { empresa, modelo });
        }
    }
}
