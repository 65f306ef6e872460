/*
 * Shapes the data used to open the parameters screen: a request keyed by Empresa and Revenda, and
 * a result that bundles the parameter record, an enable flag and a combo default. A separate Id
 * and Descricao list item is also defined here.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class InicializaTelaRennotiaParametrosResult
    {
        /// <summary>
        /// Each section starts as a new empty object, so a fresh result never has a null section
        /// unless a caller sets one to null.
        /// </summary>
        public RennotiaParametroModel ParametrosRennotia { get; set; } = new RennotiaParametroModel();
        public HabilitaFuncoesTelaRennotiaParametros HabilitaFuncoesTela { get; set; } = new HabilitaFuncoesTelaRennotiaParametros();
        public InicializaComboBoxesTelaParametrosRennotia InicializaComboBoxes { get; set; } = new InicializaComboBoxesTelaParametrosRennotia();

    }
    public class HabilitaFuncoesTelaRennotiaParametros
    {
        public bool BtnNaoConsideraMO { get; set; }
    }

    public class InicializaTelaRennotiaParametrosRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    public class InicializaComboBoxesTelaParametrosRennotia
    {
        public String ClassificacaoPadrao { get; set; }
    }

    public class RecursosFinanceirosRennotiaModel
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
