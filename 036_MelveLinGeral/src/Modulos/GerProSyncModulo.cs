/*
 * Builds and runs a SelRegistro picker listing the processes stored in GER_PRO_SYNC.
 */
namespace MelveLin.Geral.Modulos
{
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;

    public class GerProSyncModulo : BaseModulo
    {
        /// <summary>
        /// The process code serves as both key and description field, and the list covers all rows
        /// ordered by DES_PROCESSO. Only the Selecionados of the filter is used, for pre-selection.
        /// </summary>
        public SelRegistro SelRegistroGerProSync(BuscaSelRegistro filtro, bool multiplaEscolha = false)
        {
            SelRegistro Reg = new SelRegistro();

            Reg.fChaveTipoString = false;
            Reg.fSeparadorCampo = ".";
            Reg.fSeparadorRegistro = ",";
            Reg.fCampoChave = "Processo";
            Reg.fCampoDescricao = "Processo";
            Reg.fCaption = "Selecione os Processos";
            Reg.Colunas = new string[] { "Processo", "Descrição" };
            Reg.fCommandText = $@" Select PROCESSO, DES_PROCESSO
                      from GER_PRO_SYNC 
                     order by DES_PROCESSO ";
            Reg.fIndice = 0;
            Reg.fMultiplaEscolha = multiplaEscolha;
            Reg.fSelecionados = filtro.Selecionados;
            Reg.execute();

            return Reg;
        }

        public GerProSyncModulo() : base() { }
    }
}
