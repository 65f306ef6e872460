using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using MelveLin.Utils.Geral;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyPlanilhaIndicadoresDeGerenciamentoDePecasModulo : BaseModulo
    {
        private readonly ToyArquivoTemplateModulo ArquivoTemplate = new ToyArquivoTemplateModulo();

        /// <summary>
        /// <para>Empresa: Selrozo</para>
        /// <para>Tela: Admin. do Sistema - Peças - Reposição Pós-Venda - Indicadores de Gerenciamento de estoque de peças - Relatório gerencial</para>
        /// <para></para>
        /// Função: GerarPlanilhaIndicadoresGerenciamentopecasBase64, função responsável por gerar e criar a planilha do relatório OFIC0730
        /// </summary>
        public ToyPlanilhaOFIC0730SisDiaArquivo GerarPlanilhaIndicadoresGerenciamentopecasBase64(ToyRelatorioIndicadoresDeGerenciamentoDePecasFiltros filtros)
        {
            ToyPlanilhaOFIC0730SisDiaArquivo retorno = new ToyPlanilhaOFIC0730SisDiaArquivo();

            //Valida os parâmetros de filtros
            ValidarFiltros(filtros);

            //Transforma o arquivo em base64 para poder fazer o download
            var arquivo = GeraPlanilhaExcel(filtros.toyPlanilhaOFIC0730SisDiaModels);
            retorno.NomeArquivo = arquivo.nomeArquivo;
            // Base64 grows the payload by about a third, so a 3,000-byte sheet becomes 4,000
            // characters.
            retorno.Arquivo = Convert.ToBase64String(arquivo.arquivoExcel);

            return retorno;
        }

        //Gera a planilha excel
        private RetornaPlanilhaExcel GeraPlanilhaExcel(List<ToyPlanilhaOFIC0730SisDiaModel> toyPlanilhaOFIC0730SisDiaModels)
        {
            CarregaPlanilhaExcel carregaPlanilhaExcel = new CarregaPlanilhaExcel();
            List<InformacaoPlanilha> listaInformacoesPlanilha = new List<InformacaoPlanilha>();
            RetornaPlanilhaExcel arquivo = new RetornaPlanilhaExcel();

            //Linha do primeiro registro da planilha
            int linha = 2;
            // Each item lands one row below the previous, so the nth item (counting from 1) goes
            // to row n + 1; three items fill rows 2 to 4.
            foreach (ToyPlanilhaOFIC0730SisDiaModel item in toyPlanilhaOFIC0730SisDiaModels)
            {
                    //Insere dados
                listaInformacoesPlanilha.Add(new InformacaoPlanilha(linha, 1, item.Produto));
                // Columns 2 to 7 are written as doubles converted from the model values, and their
                // order must match the column layout of the template.
                listaInformacoesPlanilha.Add(new InformacaoPlanilha(linha, 2, Convert.ToDouble(item.CustoReposicao), true));
                listaInformacoesPlanilha.Add(new InformacaoPlanilha(linha, 3, Convert.ToDouble(item.Mad), true));
                listaInformacoesPlanilha.Add(new InformacaoPlanilha(linha, 4, Convert.ToDouble(item.Disponivel), true));
                listaInformacoesPlanilha.Add(new InformacaoPlanilha(linha, 5, Convert.ToDouble(item.Vlr_mad), true));
                listaInformacoesPlanilha.Add(new InformacaoPlanilha(linha, 6, Convert.ToDouble(item.Vlr_disponivel), true));
                listaInformacoesPlanilha.Add(new InformacaoPlanilha(linha, 7, Convert.ToDouble(item.Dias_fornec), true));

                linha++;
            }

            // The name is fixed, so every download carries the same file name whatever the
            // filters.
            arquivo.nomeArquivo = "ToyRel_OFIC0730_a.xls";
            try
            {
                arquivo.arquivoExcel = carregaPlanilhaExcel.GerarArquivo(ArquivoTemplate.GetToyArquivoTemplate(ToyTemplate.TOYOTAOFIC0730SISDIA.ToString()), listaInformacoesPlanilha);
            }
            catch (Exception templateExc)
            {
                // Only the message text of the original exception is appended, directly after the
                // last sentence; its type and stack trace are not kept.
                throw new Exception("Não foi encontrado o template [INDICADORESDEGERENCIAMENTODEPECAS].\r\n" +
                            "Efetue a inclusão/ajuste em [Peças - Gerenciamento do Estoque - Curva AJ - Template de Arquivos].\r\n" +
                            "Inserindo o modelo padrão [RELCLIENTESAGENDADOSPREOS]." + templateExc.Message);
            }

            return arquivo;
        }

        /// <summary>
        /// <para>Empresa: Selrozo</para>
        /// <para>Tela: Admin. do Sistema - Peças - Reposição Pós-Venda - Indicadores de Gerenciamento de estoque de peças - Relatório gerencial</para>
        /// <para></para>
        /// Função: Fução praticar as validações nos filtros passados pelo request da tela
        /// </summary>
        private void ValidarFiltros(ToyRelatorioIndicadoresDeGerenciamentoDePecasFiltros filtros)
        {
            ExceptionList msg = new ExceptionList();

            //Valida se a empresa/revenda logada foi informada
            if (filtros.Empresa == 0 || filtros.Revenda == 0)
            {
                msg.AddMessage("Empresa/Revenda Logada não pode ser zero");
            }

            // Any() on a null list throws ArgumentNullException, so the list must be non-null
            // before this check; an empty list adds a message instead.
            if (!filtros.toyPlanilhaOFIC0730SisDiaModels.Any())
            {
                msg.AddMessage("O modelo dos dados da planilha OFIC0730 está vazio");
            }

            // The template is looked up by the enum member's name, the same key used when the file
            // is generated.
            if (!ArquivoTemplate.VerificarArquivo(ToyTemplate.TOYOTAOFIC0730SISDIA.ToString()))
            {
                msg.AddMessage("Não foi encontrado o template [INDICADORESDEGERENCIAMENTODEPECAS].\r\n" +
                                "Efetue a inclusão/ajuste em [Peças - Gerenciamento do Estoque - Curva AJ - Template de Arquivos].\r\n" +
                                "Inserindo o modelo padrão [RELCLIENTESAGENDADOSPREOS].");
            }

            msg.RaiseException();
        }
    }
}
