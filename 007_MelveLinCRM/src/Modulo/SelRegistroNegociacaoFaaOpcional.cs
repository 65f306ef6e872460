/*
 * Builds a multiple-choice list of optional items (opcionais) for a model that is not yet a
 * registered vehicle. An edition-specific price replaces the model price when one exists. Rows are
 * loaded through DbContext and handed with the selector to SelRegistroDadosMocados.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.CRM.Modulo
{
    public class SelRegistroNegociacaoFaaOpcional: BaseModulo
    {
        public int Empresa;
        public string Veiculo;
        public int? AnoModelo;
        public char? Edicao;
        public string Modelo;
        public String Selecionados;

        public SelRegistroListaFixa<ParametrosOpcionaisModel> SelRegistroOpcional(SelRegistroNegociacaoFaaOpcional pFiltro)
        {
            // Any non-empty Veiculo stops the call with error code 412 before any query runs.
            if (!string.IsNullOrEmpty(pFiltro.Veiculo))
            {
                throw new BeltaroException("Não é possivel cadastrar Opcional para veículo já cadastrado.", null, 412);
            }

            string lModelo = pFiltro.Modelo?.Replace("'", "''");
            // Edicao is a nullable char. A null value interpolates as '', so the edition join
            // finds no row and the model price is used.
            string lEdicao = pFiltro.Edicao?.ToString().Replace("'", "''");

            // The literal "0" before AnoModelo keeps the SQL valid when it is null: null gives 0
            // and 2020 gives 02020, which compares equal to 2020. COALESCE prefers E.VAL_OPCIONAL
            // over M.VAL_OPCIONAL.
            string ldCommandText = $@"SELECT M.OPCIONAL_PUB CodigoOpcional, 
	                                    O.DES_OPCIONAL DesOpcional, 
                                        COALESCE (E.VAL_OPCIONAL, M.VAL_OPCIONAL) ValorOpcional,
	                                    M.OPCIONAL
                                  FROM VEI_OPCIONAL_MODELO M 
                            INNER JOIN VEI_OPCIONAL O ON (O.OPCIONAL = M.OPCIONAL) 
                       LEFT OUTER JOIN VEI_OPCIONAL_MODELO_EDICAO E ON (E.EMPRESA = M.EMPRESA AND E.MODELO = M.MODELO AND E.OPCIONAL = M.OPCIONAL AND E.ANO_MODELO = 0{pFiltro.AnoModelo} AND E.EDICAO = '{lEdicao}') 
                                 WHERE M.EMPRESA = {pFiltro.Empresa} AND M.MODELO = '{lModelo}' ORDER BY O.DES_OPCIONAL, M.OPCIONAL_PUB, M.MODELO";

            // Several opcionais can be picked. Records are separated by ";", unlike the "," used
            // by the other selectors here.
            SelRegistroListaFixa<ParametrosOpcionaisModel> pResult = new SelRegistroListaFixa<ParametrosOpcionaisModel>
            {
                fChaveTipoString = false,
                fCampoChave = "Código;Descrição;Valor;Opcional",
                fSeparadorCampo = "?",
                fSeparadorRegistro = ";",
                fCommandText = ldCommandText,
                Colunas = new String[] { "Código", "Descrição", "Valor", "Opcional" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };

            List<ParametrosOpcionaisModel> lDados = DbContext.ObterLista<ParametrosOpcionaisModel>(pResult.fCommandText);

            // Property names matching Colunas in order: Código, Descrição, Valor, Opcional.
            List<String> lNomeColunasPesquisa = new List<string>() { "CodigoOpcional", "DesOpcional", "ValorOpcional", "Opcional" };
            return pResult.SelRegistroDadosMocados(lDados, lNomeColunasPesquisa, pResult);
        }
    }
}
