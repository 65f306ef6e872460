/*
 * Reads sales segments from FAT_SEGMENTO in three ways: the full list with discount, sales-policy
 * and minimum-profitability fields, picker dialogs for choosing segments, and a single description
 * lookup. The full list goes through the shared Conexao instance, and the description lookup goes
 * through the inherited DbContext with a bound parameter. Both picker methods configure a
 * SelRegistro and run it before returning it.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Faturamento.Modulo
{
    public class FatSegmentoModulo : BaseModulo
    {
        /// <summary>
        /// Shared column list that ends with the FS alias and a trailing space, so a WHERE clause
        /// can be appended directly.
        /// </summary>
        private const string SQL_FROM_SEGMENTO = @"select FS.SEGMENTO as Segmento,
                                                  FS.DES_SEGMENTO as DesSegmento,
                                                  FS.CODIGO_CLARK as CodigoClark,
                                                  FS.PCTO_DESC_PERMITIDO as PctoDescPermitido,
                                                  FS.POLITICA_VENDAPC as PoliticaVendaPC,
                                                  FS.RENTABILIDADE_MIN as RentabilidadeMin
                                             from FAT_SEGMENTO FS ";

        /// <summary>
        /// Rows with a null SEGMENTO are left out. Any failure is rethrown as BeltaroException,
        /// which keeps only the inner message text.
        /// </summary>
        public List<FatSegmentoModel> GetFatSegmento()
        {
            try
            {
                var sqlSelect = $@"{SQL_FROM_SEGMENTO} where FS.SEGMENTO IS NOT NULL order by FS.SEGMENTO ";

                return Conexao.GetInstance().ObterLista<FatSegmentoModel>(sqlSelect, true);
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"Falha ao carregar segmento. {ex.Message}");
            }
        }

        /// <summary>
        /// Multiple-choice picker that lists every segment by code, with nothing preselected.
        /// </summary>
        public SelRegistro SelRegistroSegmento()
        {
            var selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCommandText = "SELECT SEGMENTO, DES_SEGMENTO FROM FAT_SEGMENTO ORDER BY SEGMENTO",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fCaption = "Seleção de Segmentos",
                fMultiplaEscolha = true,
                fSelecionados = ""
            };
            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Same picker, but the caller chooses the selection mode and the preselected codes. The
        /// indice argument only chooses between the two query forms below; fIndice stays 0 either
        /// way.
        /// </summary>
        public SelRegistro SelRegistroSegmento(SelRegistroSegmentoRequest pFiltro, bool multiplaEscolha = true, int indice = 0)
        {
            var sqlSelegmentos = @" SELECT SEGMENTO, DES_SEGMENTO FROM FAT_SEGMENTO ORDER BY SEGMENTO";

            var selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Descrição",
                fCommandText = sqlSelegmentos,
                Colunas = new string[] { "Cód.", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // With indice 1, the key is treated as a string and rows with a null SEGMENTO are
            // excluded, but the query no longer sorts by code. Any other value keeps the numeric
            // key and the ordered query.
            if (indice == 1)
            {
                selRegistro.fChaveTipoString = true;
                selRegistro.fCommandText = @" SELECT SEGMENTO, DES_SEGMENTO FROM FAT_SEGMENTO 
                                                 WHERE SEGMENTO IS NOT NULL ";
            }


            selRegistro.execute();

            return selRegistro;
        }
        /// <summary>
        /// Looks up one segment's description, binding segmento as the :segmento parameter.
        /// </summary>
        public string RetornaDescricaoSegmento(int segmento)
        {
            return DbContext.ObterScalar<string>("SELECT DES_SEGMENTO FROM FAT_SEGMENTO WHERE SEGMENTO = :segmento ", new { segmento });
        }
    }
}
