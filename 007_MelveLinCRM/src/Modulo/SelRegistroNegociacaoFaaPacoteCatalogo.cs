/*
 * Builds a single-choice selector of the company's catalogue packages from VEI_PACOTE, loaded
 * before it is returned.
 */
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.CRM.Modulo
{
    public class SelRegistroNegociacaoFaaPacoteCatalogo
    {
        public int Empresa;
        public String Selecionados;

        public SelRegistro SelRegistroPacoteCatalogo(SelRegistroNegociacaoFaaPacoteCatalogo pFiltro)
        {
            // Every package of the company is listed in database order, because the query has no
            // ORDER BY.
            string ldCommandText = $@"SELECT PACOTE, DES_PACOTE FROM VEI_PACOTE WHERE EMPRESA = {pFiltro.Empresa}";

            // Key is the package code, with the description shown. Selecionados preselects an
            // earlier pick.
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

            // Runs the query and fills the selector before it is returned.
            lSelRegistro.execute();
            return lSelRegistro;
        }
    }
}
