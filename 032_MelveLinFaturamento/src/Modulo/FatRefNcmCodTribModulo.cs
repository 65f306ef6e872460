/*
 * Finds the PIS and COFINS percentages for an item from FAT_REF_NCM_COD_TRIB. It matches the NCM
 * range, transaction type, state, client category and source tax code. The client is loaded first,
 * through FatClienteModulo. The state and category used in the lookup come from that client, the
 * uf argument and foraMunicipio. Results go out through the two ref parameters.
 */
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils;

namespace MelveLin.Faturamento.Modulo
{
    public class FatRefNcmCodTribModulo : BaseModulo
    {
        /// <summary>
        /// The ref values are written only when the client exists, a state is resolved, ncm is
        /// present and tipoItem is not "S". In every other case they keep whatever the caller
        /// passed in.
        /// </summary>
        public void RetornaPctPisPctCofins(int empresa, int revenda, string uf, string tipoTransacao,
             int cliente, int tributacao, string tipoItem,
            string foraMunicipio, long? ncm, ref double PctPisRefNcm, ref double PctCofinsRefNcm)
        {
            int categoriaCliente = 0;
            string Estado = "";

            FatClienteModulo moduloCliente = new FatClienteModulo();
            MelveLin.DTO.Models.Faturamento.FatClienteModel modelCliente = moduloCliente.GetFatCliente(cliente);

            // With no client the method returns before touching either ref value.
            if (modelCliente == null)
                return;

            if (modelCliente != null)
            {
                // The client's delivery UF wins over the uf argument; uf is used only when
                // UfEntrega is null or empty.
                if (string.IsNullOrEmpty(modelCliente.UfEntrega)) Estado = uf; else Estado = modelCliente.UfEntrega;
            }

            // A client without a category is matched as category 0.
            if (modelCliente == null || modelCliente.Categoria == null)
                categoriaCliente = 0;
            else
                categoriaCliente = (int)modelCliente.Categoria;


            // A non-empty foraMunicipio replaces the state chosen above, whatever it was.
            if (!string.IsNullOrEmpty(foraMunicipio))
                Estado = foraMunicipio;

            if (!string.IsNullOrEmpty(Estado))
            {
                if (ncm != null && tipoItem != "S")
                {
                    // BETWEEN is inclusive, so an ncm equal to NCM_INICIAL or NCM_FINAL matches
                    // its range.
                    string SQLRefNcmCodTrib = @"SELECT CODFISCAL_OPERACAO CodfiscalOperacao, PCT_PIS PctPis, PCT_COFINS PctCofins
                           FROM FAT_REF_NCM_COD_TRIB
                                WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND :ncm between NCM_INICIAL  AND NCM_FINAL 
                            AND TIPO_TRANSACAO = :tipoTransacao
                            AND UF = :ufEntrega
                            AND CATEGORIA = :categoria
                            AND COD_TRIBUTACAO_ORI = :tributacao ";
                    ConsultaRetornaPctPisPctCofins modelRefNcmCodTrib = DbContext.Obter<ConsultaRetornaPctPisPctCofins>(SQLRefNcmCodTrib, new { empresa = empresa, revenda = revenda, ncm = ncm, tipoTransacao = tipoTransacao, ufEntrega = Estado, categoria = categoriaCliente, tributacao = tributacao });

                    // A matched row with a null percentage gives 0 for that tax. No row sets both
                    // to 0, which overwrites the caller's values.
                    if (modelRefNcmCodTrib != null)
                    {
                        PctPisRefNcm = modelRefNcmCodTrib.PctPis == null ? 0 : (double)modelRefNcmCodTrib.PctPis;
                        PctCofinsRefNcm = modelRefNcmCodTrib.PctCofins == null ? 0 : (double)modelRefNcmCodTrib.PctCofins;
                    }
                    else
                    {
                        PctPisRefNcm = 0;
                        PctCofinsRefNcm = 0;
                    }
                }
            }
        }
    }
}
