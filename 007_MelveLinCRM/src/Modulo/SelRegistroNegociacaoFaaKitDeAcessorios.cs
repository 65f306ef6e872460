/*
 * Builds a single-choice selector of accessory kits with the summed value of each kit's active
 * accessories. The SQL is built in fixed steps around an open scalar subquery. The initial text
 * opens the sum, an optional model filter goes inside it, a closing piece names the result VAL_KIT
 * and adds the kit table, and an optional outer filter and ordering follow. The
 * VINCULAR_MODELOACESS flag from VEI_PARAMETRO decides both optional pieces.
 */
using MelveLin.DTO;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.CRM.Modulo
{
    public class SelRegistroNegociacaoFaaKitDeAcessorios : BaseModulo
    {
        public int Empresa;
        public int Revenda;
        public String Modelo;
        public String Selecionados;

        public SelRegistro SelRegistroKitDeAcessorios(SelRegistroNegociacaoFaaKitDeAcessorios pFiltro)
        {
            // fCommandText is left unfinished here: the SUM subquery stays open until the ")
            // VAL_KIT" piece is appended, so the append order below must be kept.
            SelRegistro pResult = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Kit",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new String[] { "Kit", "Descrição", "Valor" },
                fCommandText = @"SELECT K.KIT, 
                                        K.DES_KIT,
                                        (SELECT SUM(A.VAL_ACESSORIO)
                                           FROM VEI_KIT_ACESSORIO_ITEM I,
                                                VEI_ACESSORIO A
                                          WHERE I.EMPRESA = K.EMPRESA
                                            AND I.KIT = K.KIT 
                                            AND I.EMPRESA = A.EMPRESA
                                            AND I.ACESSORIO = A.ACESSORIO
                                            AND COALESCE(A.INATIVO_CONSULTAS, 'N') = 'N' ",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };

            char? lVinculaModeloAcess;

            // The flag is read once and reused for both the inner and the outer filter, so they
            // always agree.
            lVinculaModeloAcess = DbContext.ExecuteScalar<char?>("SELECT VINCULAR_MODELOACESS FROM VEI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda });
            // Inside the subquery this limits the sum to accessories linked to the model.
            if (lVinculaModeloAcess.HasValue && lVinculaModeloAcess.Equals('S'))
            {
                pResult.fCommandText += @" AND EXISTS (SELECT M.ACESSORIO
                                                              FROM VEI_MODELO_ACESSORIO M
                                                             WHERE M.EMPRESA = A.EMPRESA
                                                               AND M.ACESSORIO = A.ACESSORIO
                                                               AND M.MODELO = '" + pFiltro.Modelo?.Replace("'", "''") + "')";
            }

            // Closes the scalar subquery as VAL_KIT and restricts kits to the company. A kit with
            // no active items gets a NULL sum.
            pResult.fCommandText += $@") VAL_KIT
                                        FROM VEI_KIT_ACESSORIO K
                                       WHERE K.EMPRESA = {pFiltro.Empresa}";

            // Keeps only kits that have at least one active accessory linked to the model.
            // Example: a kit with A (100, linked) and B (50, not linked) shows VAL_KIT 100 with
            // flag 'S' and 150 without it. A kit with no linked accessory is dropped.
            if (lVinculaModeloAcess.HasValue && lVinculaModeloAcess.Equals('S'))
            {
                pResult.fCommandText += @" AND EXISTS
                                                    (SELECT M.ACESSORIO
                                                       FROM VEI_KIT_ACESSORIO_ITEM I,
                                                            VEI_MODELO_ACESSORIO M,
                                                            VEI_ACESSORIO A
                                                      WHERE I.EMPRESA = K.EMPRESA
                                                        AND I.KIT = K.KIT
                                                        AND M.EMPRESA = I.EMPRESA
                                                        AND M.ACESSORIO = I.ACESSORIO
                                                        AND A.EMPRESA = M.EMPRESA
                                                        AND A.ACESSORIO = M.ACESSORIO
                                                        AND COALESCE(A.INATIVO_CONSULTAS, 'N') = 'N'
                                                        AND M.MODELO = '" + pFiltro.Modelo?.Replace("'", "''") + "')";
            }

            // Ordering must come last, after every WHERE condition has been appended.
            pResult.fCommandText += @" ORDER BY K.KIT";

            pResult.execute();
            return pResult;
        }
    }
}
