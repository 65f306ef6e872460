/*
 * Builds a single-choice picker of possible delivery responsibles for one company and dealership.
 * Only active users qualify, each linked to an active seller that has ENTREGA = 'S' and a
 * reception schedule. It lists LOGIN and USUARIO, with DISTINCT collapsing a user who has several
 * seller rows, and calls execute() before returning.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculo.Modulo
{
    public class SelRegistroAgendaEntregaVeiculosResponsavelEntrega
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }

        /// <summary>
        /// The ATIVO &lt;&gt; 'N' tests also drop rows whose ATIVO is NULL, since a comparison with
        /// NULL is never true. The HORARIO_RECEPCAO requirement keeps out sellers for whom the
        /// time-slot picker would throw.
        /// </summary>
        public static SelRegistro SelRegistroResponsavelEntrega(SelRegistroAgendaEntregaVeiculosResponsavelEntrega pFiltro)
        {
            //montando a estrutura básica de blz
            SelRegistro sel = new SelRegistro()
            {
                fCampoChave = "Cód.",
                fChaveTipoString = false,
                Colunas = new string[] { "Nome", "Cód." },
                fCampoDescricao = "Nome",
                fSeparadorCampo = ",",
                fSeparadorRegistro = ";",
                fCommandText = $@"SELECT DISTINCT U.LOGIN, U.USUARIO 
                      FROM GER_USUARIO U, FAT_VENDEDOR V 
                      WHERE V.EMPRESA = {pFiltro.Empresa}
                        AND V.REVENDA = {pFiltro.Revenda}
                        AND U.USUARIO = V.USUARIO 
                        AND V.ENTREGA = 'S' 
                        AND V.ATIVO <> 'N' 
                        AND U.ATIVO <> 'N'
                        AND V.HORARIO_RECEPCAO IS NOT NULL",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };

            //retornando
            sel.execute();
            return sel;
        }
    }
}
