/*
 * Builds the StarClass file assembly report from parameters, a prepared list of rows and a user
 * code, all given to the constructor. GeraRelatorio fills the data set and then renders it by
 * report name. Filling writes one header row with the dealer's trade and legal names, a fixed
 * title, the user's name and a type label chosen from parametros.Tipo, and then copies
 * listaStarClass unchanged into the detail table.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Text;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RelatorioRennotiaMontaStarClassModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "RENNOTIAMontaStarClass";
        private readonly RENNOTIAMontaStarClassDS DataSet;
        private readonly RennotiaMontaStarClassParametrosModel parametros;
        /// <summary>
        /// Held as given and inserted as is; this class neither filters nor sorts it.
        /// </summary>
        private readonly List<RennotiaMontaStarClassModel> listaStarClass;
        /// <summary>
        /// User code whose name is looked up for the header.
        /// </summary>
        private readonly int usuario;

        public RelatorioRennotiaMontaStarClassModulo(RennotiaMontaStarClassParametrosModel parametros, List<RennotiaMontaStarClassModel> listaStarClass, int usuario)
        {
            DataSet = new RENNOTIAMontaStarClassDS();

            this.parametros = parametros;
            this.listaStarClass = listaStarClass;
            this.usuario = usuario;

            // Makes the code page encodings available to Encoding.GetEncoding for the whole
            // process; this runs on every construction.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        #region ImprimirRelatorio

        public byte[] GeraRelatorio()
        {
            PopulaDataSet();
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet);
        }

        private void PopulaDataSet()
        {
            RelatorioRennotiaMontaStarClassDadosGeraisModel dadosGerais = new RelatorioRennotiaMontaStarClassDadosGeraisModel();
            // Built for the company and dealer from the parameters, and then asked for those same
            // two again.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(parametros.Empresa, parametros.Revenda);

            dadosGerais.NomeEmpresa = gerRevendaModulo.RetornaNomeFantasia(parametros.Empresa, parametros.Revenda);
            dadosGerais.RazaoSocial = gerRevendaModulo.RetornaRazaoSocial(parametros.Empresa, parametros.Revenda);
            dadosGerais.Titulo = "Montagem do Arquivo StarClass";
            dadosGerais.NomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(usuario);

            // Tipo 0 gives "Item", 1 gives "Serviço" and 2 gives "Item/Serviço"; any other value
            // leaves DescricaoTipo unset.
            if(parametros.Tipo == 0)
            {
                dadosGerais.DescricaoTipo = "Item";
            }

            if (parametros.Tipo == 1)
            {
                dadosGerais.DescricaoTipo = "Serviço";

            }

            if (parametros.Tipo == 2)
            {
                dadosGerais.DescricaoTipo = "Item/Serviço";
            }

            // A single header row, followed by the detail rows below.
            GerenciadorDataSet.Insere(
                DataSet.DadosGeral,
                dadosGerais
            );

            GerenciadorDataSet.Insere(
                DataSet.RENNOTIAMontaStarClass,
                listaStarClass.ToArray()
            );
        }
        #endregion
    }
}
