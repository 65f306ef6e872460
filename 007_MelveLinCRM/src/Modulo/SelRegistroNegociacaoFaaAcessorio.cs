/*
 * Builds the list of accessories offered for a model in a FAA negotiation. Two VEI_PARAMETRO flags
 * of the company and dealership (Empresa and Revenda) decide which of three queries supplies the
 * rows. The chosen SQL is stored in fCommandText, run once through DbContext, and the resulting
 * rows are handed with the selector to SelRegistroDadosMocados. The public fields act as the
 * filter, and the method reads them from pFiltro, not from its own instance.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.CRM.Modulo
{
    public class SelRegistroNegociacaoFaaAcessorio : BaseModulo
    {
        public int Empresa;
        public int Revenda;
        public string Modelo;
        public String Selecionados;

        /// <summary>
        /// Precedence is fixed: a non-zero CondPgtoAcessorios wins over VincularModeloacess = 'S',
        /// and when neither applies the model's accessory family is used.
        /// </summary>
        public SelRegistroListaFixa<ObjetoAcessorioModel> SelRegistroAcessorio(SelRegistroNegociacaoFaaAcessorio pFiltro)
        {
            // Keys are strings from the "Acessório" column. Fields are separated by "?" and
            // records by ",", and Selecionados preselects earlier choices.
            SelRegistroListaFixa<ObjetoAcessorioModel> pResult = new SelRegistroListaFixa<ObjetoAcessorioModel>
            {
                fChaveTipoString = true,
                fCampoChave = "Acessório",
                fSeparadorCampo = "?",
                fSeparadorRegistro = ",",
                Colunas = new String[] { "Acessório", "Descrição", "Valor" },
                fSelecionados = pFiltro.Selecionados
            };

            // Reads only the two flags that choose the accessory query, using bound parameters for
            // company and dealership.
            string ldCommandText = $@"SELECT VINCULAR_MODELOACESS,
	                                   COND_PGTO_ACESSORIOS
                                  FROM VEI_PARAMETRO  
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda";

            VeiParametroNegociacaoFaaModel lRet = DbContext.Obter<VeiParametroNegociacaoFaaModel>(ldCommandText, new { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda });

            // Doubles single quotes so the model fits inside the quoted SQL literals below. A null
            // Modelo stays null and is interpolated as an empty string.
            string lModelo = pFiltro.Modelo?.Replace("'", "''");

            // Lists all active accessories of the company. The LEFT JOIN adds the unit price of
            // the labour service (matched on MAODEOBRA) from the model's service model, and
            // missing prices count as zero. Example: VAL_ACESSORIO 100 plus a matching service of
            // 30 gives Valor 130, while an accessory with no matching service stays at 100.
            if (lRet.CondPgtoAcessorios != null && lRet.CondPgtoAcessorios != 0)
            {
                pResult.fCommandText = $@"SELECT A.ACESSORIO, 
                                                     A.DES_ACESSORIO DesAcessorio, 
                                                     (COALESCE(A.VAL_ACESSORIO,0) + COALESCE(SER.VAL_SERVICO,0)) Valor,
                                                     COALESCE(A.VAL_MINIMO, 0) ValorMinimo,
                                                     'N' Somar,
                                                     'Não somado' SomarDesc
                                                FROM VEI_ACESSORIO A
                                     LEFT OUTER JOIN (SELECT OSE.EMPRESA, 
                                                             OSE.SERVICO, 
                                                             COALESCE(OSE.VAL_SERVICO_UNITARIO, 0) VAL_SERVICO, 
                                                             OSE.MAODEOBRA
                                                        FROM VEI_MODELO VMO, OFI_SERVICO OSE
                                                       WHERE VMO.EMPRESA = {pFiltro.Empresa}
                                                         AND VMO.MODELO = '{lModelo}' 
                                                         AND VMO.EMPRESA = OSE.EMPRESA
                                                         AND VMO.MODELO_SERVICO = OSE.MODELO_SERVICO) SER ON SER.EMPRESA = A.EMPRESA AND SER.MAODEOBRA = A.MAODEOBRA
                                                       WHERE A.EMPRESA = {pFiltro.Empresa}
                                                         AND COALESCE(A.INATIVO_CONSULTAS, 'N') = 'N'
                                            ORDER BY A.ACESSORIO";
            }
            else if (lRet.VincularModeloacess != null && lRet.VincularModeloacess.Equals('S'))
            {
                // When the flag is 'S', only active accessories linked to the model in
                // VEI_MODELO_ACESSORIO are listed, at their plain VAL_ACESSORIO.
                pResult.fCommandText = $@"SELECT A.ACESSORIO,
                                                     A.DES_ACESSORIO DesAcessorio,
                                                     A.VAL_ACESSORIO Valor,
                                                     COALESCE(A.VAL_MINIMO, 0) ValorMinimo,
                                                     'N' Somar,
                                                     'Não somado' SomarDesc
                                                FROM VEI_ACESSORIO A
                                               WHERE A.EMPRESA = {pFiltro.Empresa}
                                                 AND COALESCE (A.INATIVO_CONSULTAS, 'N') = 'N'
                                                 AND EXISTS 
                                                     (SELECT M.ACESSORIO
                                                        FROM VEI_MODELO_ACESSORIO M
                                                       WHERE M.EMPRESA = A.EMPRESA
                                                         AND M.ACESSORIO = A.ACESSORIO
                                                         AND M.MODELO = '{lModelo}')
                                            ORDER BY A.ACESSORIO";
            }
            else
            {
                // Otherwise the accessories come through the model's FAMILIA in
                // VEI_ACESSORIO_FAMILIA. A null INATIVO_CONSULTAS counts as active, just as
                // COALESCE does in the other branches.
                pResult.fCommandText = $@"SELECT VAC.ACESSORIO,
                                                     VAC.DES_ACESSORIO DesAcessorio,
                                                     VAC.VAL_ACESSORIO Valor,
                                                     COALESCE(VAC.VAL_MINIMO, 0) ValorMinimo,
                                                     'N' Somar,
                                                     'Não somado' SomarDesc
                                                FROM VEI_MODELO VM
                                          INNER JOIN VEI_ACESSORIO_FAMILIA VAF ON (VM.EMPRESA = VAF.EMPRESA AND VM.FAMILIA = VAF.FAMILIA)
                                          INNER JOIN VEI_ACESSORIO VAC ON (VAF.EMPRESA = VAC.EMPRESA AND VAF.ACESSORIO = VAC.ACESSORIO)
                                               WHERE VM.EMPRESA = {pFiltro.Empresa}
                                                 AND VM.MODELO = '{lModelo}' 
                                                 AND (VAC.INATIVO_CONSULTAS = 'N'
                                                  OR VAC.INATIVO_CONSULTAS IS NULL)
                                            ORDER BY VAC.ACESSORIO";
            }

            // Runs the chosen SQL directly instead of through execute, loading typed rows.
            List<ObjetoAcessorioModel> lDados = DbContext.ObterLista<ObjetoAcessorioModel>(pResult.fCommandText);

            // Property names of ObjetoAcessorioModel in the same order as Colunas: Acessório,
            // Descrição, Valor.
            List<String> lNomeColunasPesquisa = new List<string>() { "Acessorio", "DesAcessorio", "Valor" };
            // Passes the loaded rows, the property names and the selector itself, and returns what
            // that call produces.
            return pResult.SelRegistroDadosMocados(lDados, lNomeColunasPesquisa, pResult);
        }
    }
}
