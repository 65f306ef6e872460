/*
 * Builds a single-choice selector of the company's active, visible vehicle models. For brand code
 * "TOYO" it applies one more inactive-for-sales filter. The brand is read through GerRevendaModulo
 * for the given company and dealership.
 */
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.CRM.Modulo
{
    public class SelRegistroNegociacaoFaaModelo
    {
        public int Empresa;
        public int Revenda;
        public String Selecionados;

        public SelRegistro SelRegistroModelo(SelRegistroNegociacaoFaaModelo pFiltro)
        {
            // Constructed only to read the dealership's Marca for the brand check below.
            GerRevendaModulo lGerRevendaModulo = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);

            // A NULL in INATIVO or OCULTAR_REGISTRO counts as 'N', so such models are listed.
            string ldCommandText = $@"SELECT MODELO, 
                                        DES_MODELO 
                                   FROM VEI_MODELO 
                                  WHERE EMPRESA = {pFiltro.Empresa} 
                                    AND COALESCE (INATIVO, 'N') = 'N'
                                    AND COALESCE (OCULTAR_REGISTRO,'N') = 'N' ";
            
			if (lGerRevendaModulo.Marca.Equals("TOYO"))
			{
                // Also hides models marked inactive for sales. A NULL flag counts as not inactive.
                ldCommandText += @" AND (INATIVO_VENDAS_SELROZO = 'N' OR INATIVO_VENDAS_SELROZO IS NULL)";
			}

			// Key is the model code, with the description shown. Selecionados preselects a
			// previous choice.
			SelRegistro lSelRegistro = new SelRegistro
			{
				fChaveTipoString = false,
				fCampoChave = "Código",
				fCampoDescricao = "Descrição",
				fSeparadorCampo = ".",
				fSeparadorRegistro = ",",
				fCommandText = ldCommandText,
				Colunas = new String[] { "Código", "Descrição" },
				fIndice = 0,
				fMultiplaEscolha = false,
				fSelecionados = pFiltro.Selecionados
			};

			lSelRegistro.execute();
            return lSelRegistro;
        }
    }
}
