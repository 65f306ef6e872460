/*
 * Builds a multi-choice selection of vehicle families from VEI_FAMILIA for one or more empresas.
 * The codes are given as a comma-separated string, checked as integers and put into an IN list.
 * Results are ordered by description, and the dialog is returned unexecuted.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Veiculo
{
    public  class VeiTipoFamilia : BuscaSelRegistro 
    {
        public string filtroEmpresa { get; set; }
        public VeiTipoFamilia(string filtroEmpresa)
        {
            this.filtroEmpresa = filtroEmpresa;
        }
        public static SelRegistro SelRegistroVeiTipoFamilia(VeiTipoFamilia pFiltro)
        {
            return new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                Colunas = new[] { "Código", "Descrição" },
                fCommandText = " select FAMILIA,               DES_FAMILIA       from VEI_FAMILIA      where EMPRESA in ( " + ListaEmpresas(pFiltro.filtroEmpresa) + " )   order by DES_FAMILIA ",
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
            };
        }

        /// <summary>
        /// Parses each comma-separated piece as an int and writes it back, so only integer text
        /// reaches the IN list. " 1, 02" becomes "1,2". An empty or non-numeric piece throws
        /// FormatException, and a null filter throws on Split.
        /// </summary>
        private static string ListaEmpresas(string filtro)
        {
            var codigos = new List<string>();
            foreach (var item in filtro.Split(','))
                codigos.Add(int.Parse(item.Trim()).ToString());
            return string.Join(",", codigos);
        }
    }
}
