/*
 * Maintains the VEI_TAXA_MODELO links between a tax code and vehicle models of one company. It
 * reads the linked models together with their descriptions from VEI_MODELO, deletes and inserts
 * link rows, and opens a SelRegistro picker over the company's models. AlterarModeloTaxas is the
 * write path: it deletes every link of the tax code and then inserts one row per selected model,
 * so the stored set ends up equal to the selection. The picker and AlterarModeloTaxas share the
 * "§" separator: the picker receives the linked models joined with it, and the saved selection is
 * split on it.
 */
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Veiculos.Modulos
{
    public class VeiTaxaModeloModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context, so BaseModulo receives null when no
        /// context is given.
        /// </summary>
        public VeiTaxaModeloModulo() : this(null)
        {
        }

        public VeiTaxaModeloModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<ObterModelosTaxasModel> ObterModelosTaxas(int Empresa, int CodigoTaxa, IDbTransaction transaction = null)
        {
            // The implicit join returns only link rows whose model exists in VEI_MODELO for the
            // same company, so a link to a model missing there is not listed.
            var sql = @"        select TM.MODELO as CodigoModelo,
                                       VM.DES_MODELO as DescricaoModelo 
                                from VEI_TAXA_MODELO TM, VEI_MODELO VM 
                            where TM.EMPRESA = VM.EMPRESA 
                                       and TM.MODELO = VM.MODELO 
                                       and TM.EMPRESA = :Empresa 
                                       and TM.CODIGO = :CodigoTaxa";

            var result = DbContext.ObterLista<ObterModelosTaxasModel>(sql, new { Empresa = Empresa, CodigoTaxa = CodigoTaxa }, transaction, true);
            return result;
        }

        public string ExcluiRegistrosVeiTaxaModelo(int Empresa, int Codigo, IDbTransaction transaction = null)
        {
            // Removes every model link of the tax code in one statement, whatever the number of
            // models.
            var query = @"DELETE FROM VEI_TAXA_MODELO WHERE EMPRESA = :Empresa
					AND CODIGO = :Codigo";

            try
            {
                var result = DbContext.Execute(query, new VeiTaxaModeloModel { Empresa = Empresa, Codigo = Codigo }, transaction);

                // A delete of zero rows is not an error and returns a message. Only a database
                // failure reaches the catch, where it is rethrown as BeltaroException with the
                // original exception text appended.
                if (result > 0)
                {
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
            {
                BeltaroException exception = new BeltaroException("Erro ao excluir registro na tabela 'VEI_TAXA_MODELO'." + ex.ToString());
                throw exception;
            }
        }

        public string CriaRegistroVeiTaxaModelo(VeiTaxaModeloModel registro, IDbTransaction transaction = null)
        {
            var query = @"INSERT INTO VEI_TAXA_MODELO (
					EMPRESA,
					CODIGO,
					MODELO)
					VALUES (
					:Empresa,
					:Codigo,
					:Modelo)";

            var result = DbContext.Execute(query, registro, transaction);
            if (result > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        public SelRegistro SelModelosEmTaxas(SelVeiTaxaModeloModel pFiltro, bool multiplaEscolha = true)
        {
            SelRegistro form = new SelRegistro();

            form.fChaveTipoString = false;
            form.fSeparadorCampo = "<|>";
            form.fSeparadorRegistro = "§";
            form.fCampoChave = "Cód.";
            form.Colunas = new string[] { "Cód.", "Descrição" };
            form.fCommandText = $"select MODELO, DES_MODELO\n                                         from VEI_MODELO\n                                  where EMPRESA = {pFiltro.Empresa} \n                                         ORDER BY MODELO ";
            form.fIndice = 0;
            form.fMultiplaEscolha = multiplaEscolha;
            form.fSelecionados = pFiltro.Selecionados;

            // The pre-selection comes from the models already linked to this tax code, joined with
            // "§", the record separator set above. For example, models 5 and 8 give "5§8". This
            // value replaces the one taken from the filter just before.
            var listaModelos = ObterModelosTaxas(pFiltro.Empresa, pFiltro.CodigoTaxa).Select(m => m.CodigoModelo).ToList();
            form.fSelecionados = string.Join("§", listaModelos);

            form.execute();
            return form;
        }

        public void AlterarModeloTaxas(AlterarModeloTaxasModel model)
        {
            // The delete runs before the emptiness check below. With an empty Selecionados, the
            // tax code therefore has no linked models left when the exception is thrown.
            ExcluiRegistrosVeiTaxaModelo(model.Empresa, model.CodigoTaxa);

            if (string.IsNullOrEmpty(model.Selecionados))
            {
                throw new BeltaroException("Nenhuma informação selecionada!");
            }

            // Each "§"-separated piece becomes one inserted row under the same Empresa and Codigo.
            // For example, "5§8" inserts models "5" and "8". No transaction argument is passed to
            // these calls.
            var selecionados = model.Selecionados.Split("§");

            foreach (var modelo in selecionados)
            {
                VeiTaxaModeloModel registro = new VeiTaxaModeloModel();
                registro.Empresa = model.Empresa;
                registro.Codigo = model.CodigoTaxa;
                registro.Modelo = modelo;

                CriaRegistroVeiTaxaModelo(registro);
            }
        }
    }
}
