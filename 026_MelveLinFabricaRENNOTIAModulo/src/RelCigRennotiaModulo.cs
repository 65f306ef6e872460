/*
 * Builds the warranty start certificate (CIG) report and returns it as bytes.
 * VisualizarRelRennotiaCig fills the instance's data set, then renders it under a fixed report
 * name through RelatoriosModulo.GeraRelatorio. Filling writes one header row (trade name, legal
 * name, title and user name) into DadosGeral. It then copies every filter field into a query
 * request and inserts the returned rows into RelCIGMBB. A null or empty result throws with code
 * 412, so no report is produced for it.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RelCigRennotiaModulo
        : BaseModulo
    {
        /// <summary>
        /// Report name handed to the renderer; it must match the report definition that reads
        /// DataSet.
        /// </summary>
        private const string NOME_RELATORIO = "RelCIGMBB";
        /// <summary>
        /// Created once per instance by either constructor and filled by PopulaDataSet before each
        /// render.
        /// </summary>
        private readonly RelCigRennotiaDS DataSet;
        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        private readonly RennotiaCigModulo rennotiaCigModulo = new RennotiaCigModulo();
        /// <summary>
        /// Message of the exception thrown when the query yields no rows.
        /// </summary>
        private readonly string strRegistroNaoExiste = "Nenhum registro foi encontrado para as opções informadas.";
        public RelCigRennotiaModulo()
        {
            DataSet = new RelCigRennotiaDS();
        }
        public RelCigRennotiaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            DataSet = new RelCigRennotiaDS();
        }

        /// <summary>
        /// Fills the data set from pFiltro and returns the rendered report; any exception from
        /// PopulaDataSet stops it before rendering.
        /// </summary>
        public byte[] VisualizarRelRennotiaCig(VisualizarRelRennotiaCigRequestModel pFiltro)
        {
            PopulaDataSet(pFiltro);
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet);
        }
        private void PopulaDataSet(VisualizarRelRennotiaCigRequestModel pFiltro)
        {
            // Both name lookups and the user lookup run before the query, so the header row is
            // inserted even when the query later finds nothing.
            string nomeEmpresa = gerRevendaModulo.RetornaNomeFantasia(pFiltro.Empresa, pFiltro.Revenda);
            string razaoSocial = gerRevendaModulo.RetornaRazaoSocial(pFiltro.Empresa, pFiltro.Revenda);
            string NomeDoUsuario = UsuariosModulo.BuscaNomeDoUsuario(pFiltro.Usuario);

            // The anonymous object's property names come from the local variable names, so
            // renaming nomeEmpresa, razaoSocial or NomeDoUsuario changes the fields handed to
            // DadosGeral.
            GerenciadorDataSet.Insere(this.DataSet.DadosGeral, new { nomeEmpresa, razaoSocial, titulo = "Relatório do Certificado de Início de Garantia (CIG)", NomeDoUsuario });

            // Each filter field is copied one to one; a field added to the request model is
            // ignored until it is also mapped here.
            var listaCigRennotia = rennotiaCigModulo.ObterDadosRelCigRennotia(new ObterDadosRelCigRennotiaRequestModel
            {
                Chassi = pFiltro.Chassi,
                Cliente = pFiltro.Cliente,
                DtaEntregaFim = pFiltro.DtaEntregaFim,
                DtaEntregaIni = pFiltro.DtaEntregaIni,
                DtaTx = pFiltro.DtaTx,
                DtaVendaFinal = pFiltro.DtaVendaFinal,
                DtaVendaInicial = pFiltro.DtaVendaInicial,
                Empresa = pFiltro.Empresa,
                NaoTransmitido = pFiltro.NaoTransmitido,
                NFVendaFinal = pFiltro.NFVendaFinal,
                NFVendaInicial = pFiltro.NFVendaInicial,
                NroCigFinal = pFiltro.NroCigFinal,
                NroCigInicial = pFiltro.NroCigInicial,
                RetornoComErro = pFiltro.RetornoComErro,
                RetornoOk = pFiltro.RetornoOk,
                Revendas = pFiltro.Revendas,
                Transmitido = pFiltro.Transmitido
            });

            // Both null and an empty list fall through to the exception.
            if (listaCigRennotia != null && listaCigRennotia.Count > 0)
            {
                GerenciadorDataSet.Insere(this.DataSet.RelCIGMBB, listaCigRennotia.ToArray());
            }
            else
            {
                throw new BeltaroException(strRegistroNaoExiste, null, 412, "", null);
            }
        }

        /// <summary>
        /// Pass-through to the dealer module held in the field, with the same arguments and
        /// defaults.
        /// </summary>
        public SelRegistro SelRegistroGerRevenda(
           GerRevendaModulo pFiltro,
           int Indice = 0,
           bool fMultiplaEscolha = false
            )
        {
            return this.gerRevendaModulo.SelRegistroGerRevenda(pFiltro, Indice, fMultiplaEscolha);
        }
    }
}
