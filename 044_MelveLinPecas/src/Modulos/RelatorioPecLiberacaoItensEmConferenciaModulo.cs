/*
 * Produces the PDF for releasing items under conference by combining each counted item with its
 * stored stock record. RetornaLocacaoItensEmConferencia builds the detail rows. PopulaDataSet adds
 * the current user's name and header data taken from the first row, then GeraRelatorio renders the
 * dataset.
 */
using MelveLin.DTO.Models.Pecas;
using System;
using System.Collections.Generic;
using System.Linq;
using AspNetCore.Reporting;
using MelveLin.DTO;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.ExceptionManager;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioPecLiberacaoItensEmConferenciaModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "LiberacaoItensEmConferencia";
        private readonly PecLiberacaoItensEmConferenciaDS dataSet = new PecLiberacaoItensEmConferenciaDS();
        /// <summary>
        /// Returns one record per input item, in input order, each carrying the caller's counted
        /// quantity; an empty input list yields an empty list.
        /// </summary>
        public List<RegistroCompletoModel> RetornaLocacaoItensEmConferencia(List<ItenConferidoModel> itens)
        {
            var listaRegistroCompleto = new List<RegistroCompletoModel>();
            //Variáveis
            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
            foreach (ItenConferidoModel item in itens)
            {
                RegistroCompletoModel registroCompleto = pecItemEstoqueModulo.ObterRegistroCompleto(item);
                // Compares the stored quantity with the quantity counted by the caller, so "S"
                // marks a divergence between stock and the count.
                if (!registroCompleto.Quantidade.Equals(item.QtdConferida))
                {
                    // Conferencia is only set here; when the quantities match, the value loaded
                    // with the record stays as it was. Example: stored 5 and counted 3 give "S",
                    // with QtdConferida 3.
                    registroCompleto.Conferencia = "S";
                }

                registroCompleto.QtdConferida = item.QtdConferida;
                listaRegistroCompleto.Add(registroCompleto);
            }

            return listaRegistroCompleto;
        }
        public byte[] GeraRelatorio(ItensConferidosModel itens)
        {
            PopulaDataSet(itens);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, dataSet, false, RenderType.PDF);
        }
        private void PopulaDataSet(ItensConferidosModel itens)
        {
            var dadosIniciaisDOT = new RelatorioItensEmConferenciaDadosIniciais();

            var usuariosModulo = new UsuariosModulo();
            var usuarioRetorno = usuariosModulo.ObterUsuarioNome();

            // Reads the first row of the first table; a result with no rows makes the Rows indexer
            // throw before anything is inserted.
            dadosIniciaisDOT.Usuario = usuarioRetorno.Tables[0].Rows[0]["NOME"].ToString();

            List<RegistroCompletoModel>  retorno = RetornaLocacaoItensEmConferencia(itens.Itens);

            // Company, branch, invoice, series and box for the header all come from the first
            // record only; an empty list stops here with BeltaroException, before any table is
            // filled.
            var registroCompleto = retorno.FirstOrDefault() ?? throw new BeltaroException("Itens não informados.");

            GerRevendaModulo GerRevendaModulo = new GerRevendaModulo();
            dadosIniciaisDOT.NomeFantasia = GerRevendaModulo.RetornaRazaoSocial(registroCompleto.Empresa, registroCompleto.Revenda);

            // NotaSerie joins invoice and series with a hyphen, so 123 and 1 give "123-1".
            RelatorioNotaSerieResult notaSerieCaixa = new RelatorioNotaSerieResult()
            {
                NotaSerie = registroCompleto.NotaFiscal + "-" + registroCompleto.Serie,
                Caixa = registroCompleto.Caixa
            };

            GerenciadorDataSet.Insere(dataSet.DadosLocacao, retorno.ToArray());
            GerenciadorDataSet.Insere(dataSet.DadosIniciais, dadosIniciaisDOT);
            GerenciadorDataSet.Insere(dataSet.DadosNotaSerie, notaSerieCaixa);
        }
    }
}
