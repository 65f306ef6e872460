/*
 * Reads the VWB_RESULTADO_CSS row for one EMPRESA, REVENDA, ANO and MES and turns its per-question
 * columns into a list of question entries, each with a small bar chart. CarregaQuesito runs the
 * query, then walks the result model's properties by reflection. For each column name it calls
 * RetornaDetalhesQuesito, which maps the name to a display order, question text, process text and
 * tips. The _REV and _REG columns of one question are merged into a single entry keyed by its
 * question text, one filling DN and the other Regiao. A last pass builds the chart data from those
 * two values.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace MelveLin.Fabrica.VW.Modulo
{
    /// <summary>
    /// Holds no state of its own; the query goes through the DbContext supplied by BaseModulo.
    /// </summary>
    public class VwbResultadoCssModulo : BaseModulo
    {
        #region Métodos de leitura

        /// <summary>
        /// Método que carrega questões do quesito
        /// </summary>
        /// <param name="model"></param>
        /// <returns>Lista com os quesitos</returns>
        public CarregaQuesitoResult CarregaQuesito(CarregaQuesitoRequest model)
        {
            // The result list starts empty and is filled in place. Entries are found again by
            // question text, so the list also serves as the lookup that pairs each question's REV
            // and REG columns.
            var retorno = new CarregaQuesitoResult();
            retorno.ListaQuesitos = new List<InfoQuesito>();

            // Each alias matches a property of VwbResultadoCssModel so Obter can map columns by
            // name. :Empresa, :Revenda, :Ano and :Mes are bound from the request's properties of
            // the same names. All four key columns are fixed, so the ORDER BY does not change
            // which row comes back.
            string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ANO Ano,
						MES Mes,
						QUESTAO_1_REV Questao1Rev,
						QUESTAO_2_REV Questao2Rev,
						QUESTAO_3_REV Questao3Rev,
						QUESTAO_6A_0_REV Questao6a0Rev,
						QUESTAO_6A_4_REV Questao6a4Rev,
						QUESTAO_6A_6_REV Questao6a6Rev,
						QUESTAO_6A_8_REV Questao6a8Rev,
						QUESTAO_6A_50_REV Questao6a50Rev,
						QUESTAO_6A_51_REV Questao6a51Rev,
						QUESTAO_7A_REV Questao7aRev,
						QUESTAO_7B_REV Questao7bRev,
						QUESTAO_7D_0_REV Questao7d0Rev,
						QUESTAO_9A_0_REV Questao9a0Rev,
						QUESTAO_9A_1_REV Questao9a1Rev,
						QUESTAO_10B_0_REV Questao10b0Rev,
						QUESTAO_12C_REV Questao12cRev,
						QUESTAO_13A_REV Questao13aRev,
						QUESTAO_13B_REV Questao13bRev,
						QUESTAO_1_REG Questao1Reg,
						QUESTAO_2_REG Questao2Reg,
						QUESTAO_3_REG Questao3Reg,
						QUESTAO_6A_0_REG Questao6a0Reg,
						QUESTAO_6A_4_REG Questao6a4Reg,
						QUESTAO_6A_6_REG Questao6a6Reg,
						QUESTAO_6A_8_REG Questao6a8Reg,
						QUESTAO_6A_50_REG Questao6a50Reg,
						QUESTAO_6A_51_REG Questao6a51Reg,
						QUESTAO_7A_REG Questao7aReg,
						QUESTAO_7B_REG Questao7bReg,
						QUESTAO_7D_0_REG Questao7d0Reg,
						QUESTAO_9A_0_REG Questao9a0Reg,
						QUESTAO_9A_1_REG Questao9a1Reg,
						QUESTAO_10B_0_REG Questao10b0Reg,
						QUESTAO_12C_REG Questao12cReg,
						QUESTAO_13A_REG Questao13aReg,
						QUESTAO_13B_REG Questao13bReg
                 from VWB_RESULTADO_CSS 
                where EMPRESA = :Empresa
                  and REVENDA = :Revenda
                  and ANO = :Ano
                  and MES = :Mes
                order by MES, ANO ";

            // Obter maps the query to a single model.
            var resultado = this.DbContext.Obter<VwbResultadoCssModel>(query, model);

            // When no row matches, an empty model replaces the null so the loop below can still
            // build the question entries instead of failing on a null result.
            if (resultado == null)
                resultado = new VwbResultadoCssModel();

            // Walks every public property, including the key fields. GetProperties has no
            // guaranteed order, and the order of ListaQuesitos follows the first property seen for
            // each question, not its Ordem value.
            foreach (var item in resultado.GetType().GetProperties())
            {
                #region Trazendo a informação dos quesitos

                // The Column attribute's name is used, not the property name, so the matching
                // below depends on these names equalling the SQL columns, such as
                // QUESTAO_6A_4_REV. Every property of the model must carry this attribute, because
                // its Name is read directly.
                var campoName = item.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>().Name;

                // Skips EMPRESA, REVENDA, ANO and MES, whose names lack QUESTAO; every other
                // column in the query contains it.
                if (campoName.IndexOf("QUESTAO") > -1)
                {
                    // Records whether the entry was taken from the list, so that it is not added a
                    // second time.
                    var encontrouDuplicidade = false;
                    // Both suffixes of a question map to the same details, so QUESTAO_6A_4_REV and
                    // QUESTAO_6A_4_REG return the same DescricaoQuesito and meet on one entry. A
                    // name with no matching branch gets a result whose question text is null, and
                    // all such names would share one entry with a null question.
                    var detalhesQuesitos = this.RetornaDetalhesQuesito(campoName);
                    var questao = retorno.ListaQuesitos.Where(x => x.Questao == detalhesQuesitos.DescricaoQuesito).FirstOrDefault();

                    if (questao != null)
                        encontrouDuplicidade = true;
                    else
                        questao = new InfoQuesito();

                    // Year and month come from the row and are rewritten on the second visit with
                    // the same values. The request's Ano and Mes are used only for the chart
                    // label.
                    questao.Ano = Convert.ToInt32(resultado.Ano);
                    questao.Mes = Convert.ToInt32(resultado.Mes);
                    // The descriptive fields are also reassigned on the second visit, but from
                    // identical details, so the merge leaves them unchanged.
                    questao.Questao = detalhesQuesitos.DescricaoQuesito;
                    questao.Dicas = detalhesQuesitos.DescricaoDicas;
                    questao.Processo = detalhesQuesitos.DescricaoProcesso;

                    // Any name containing _REV fills the DN side, and every other name, the _REG
                    // columns, fills Regiao. Example: QUESTAO_7B_REV = 82 sets DN = 82 and
                    // CampoRev. QUESTAO_7B_REG = 79 then reaches the same entry and sets Regiao =
                    // 79 and CampoReg.
                    if (campoName.IndexOf("_REV") > -1)
                    {
                        questao.DN = Convert.ToDouble(item.GetValue(resultado));
                        questao.CampoRev = campoName;
                    }
                    else
                    {
                        questao.Regiao = Convert.ToDouble(item.GetValue(resultado));
                        questao.CampoReg = campoName;
                    }


                    // A new entry is added only once, after its first side is filled. An entry
                    // reused from the list is already in it and was changed through the same
                    // reference.
                    if (!encontrouDuplicidade)
                        retorno.ListaQuesitos.Add(questao);
                }
                #endregion
            }

            // This second pass runs only after every column has been merged, so each chart sees
            // both the DN and the Regiao of its question.
            foreach (var item in retorno.ListaQuesitos)
            {
                // Each question gets a fresh chart model with one category key and two bars.
                var dadosGrafico = new DadosGraficoModel();
                dadosGrafico.LabelsChave = new List<string>();
                dadosGrafico.labels = new List<string>();
                dadosGrafico.Dataset = new List<List<decimal>>();
                dadosGrafico.TipoGrafico = "bar";
                dadosGrafico.fill = false;

                // The key label is built from the request as "Mes - Ano", so it shows the
                // requested period even when no row was found.
                dadosGrafico.LabelsChave.Add($"{model.Mes} - {model.Ano}");

                // This list replaces the empty one created above. Its two names pair by position
                // with the dataset values.
                dadosGrafico.labels = new List<string>() { "DN", "REGIAO" };

                // Values go in the same order as the labels, DN first and then Regiao. The ?? 0
                // covers a side that was never assigned. Example: DN 87.5 and Regiao 85 give the
                // dataset [87.5, 85].
                var dataSet = new List<decimal>();
                dataSet.Add(Convert.ToDecimal(item.DN ?? 0));
                dataSet.Add(Convert.ToDecimal(item.Regiao ?? 0));

                dadosGrafico.Dataset.Add(dataSet);

                // MontaDadosGrafico converts the chart model into the value stored on the entry. A
                // new FuncoesDashboard is created for each question.
                item.Grafico = new FuncoesDashboard().MontaDadosGrafico(dadosGrafico);
            }

            return retorno;
        }

        /// <summary>
        /// Método usado para retorna os detalhes do quesito
        /// </summary>
        /// <param name="quesito">Nome do quesito</param>
        /// <returns>Retorna o detalhe do quesito</returns>
        public RetornaDetalhesQuesitoResult RetornaDetalhesQuesito(string quesito)
        {
            // Matches exact column names with either suffix and returns the same details for both,
            // which is what lets CarregaQuesito merge the pair. Ordem is a display position
            // independent of the question number: 7A, 7B and 7D.0 get 4, 5 and 6, ahead of 6A.0 at
            // 7.
            if (quesito == "QUESTAO_1_REV" || quesito == "QUESTAO_1_REG")
            {
                // Questions 1, 3 and 12C carry empty process and tips strings rather than null.
                return new RetornaDetalhesQuesitoResult() { Ordem = 1, DescricaoQuesito = "Q1.Satisfação geral", DescricaoProcesso = "", DescricaoDicas = "" };
            }
            else if (quesito == "QUESTAO_2_REV" || quesito == "QUESTAO_2_REG")
            {
                // The tips text separates its numbered steps with the escaped characters
                // backslash-r-backslash-n, kept as literal text, followed by a line feed and
                // spaces. Any consumer that displays it receives those characters as written.
                return new RetornaDetalhesQuesitoResult() { Ordem = 2, DescricaoQuesito = "Q2.Recomendação", DescricaoProcesso = "Oportunidades de Sucesso 'Sendo pesquisado' - Processo de CRM", DescricaoDicas = "1 -Aplicar os e-Trainings 'Sendo Pesquisado' com a equipe de vendas.  \\r\\n\n                                2 - Propôr leitura das Apostilas 'Sendo Pesquisado' do Dealer Qualification.  \\r\\n\n                                3 - Garantir a realização do Contato de Fidelização pelos vendedores para todos os clientes.  \\r\\n\n                                4 - Solicitar indicações de futuros compradores aos clientes." };
            }
            else if (quesito == "QUESTAO_3_REV" || quesito == "QUESTAO_3_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 3, DescricaoQuesito = "Q3 .Compraria seu próximo VW na mesma concessionária", DescricaoProcesso = "", DescricaoDicas = "" };
            }
            else if (quesito == "QUESTAO_6A_0_REV" || quesito == "QUESTAO_6A_0_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 7, DescricaoQuesito = "Q.6A.0. Saudação de boas vindas e recepção da concessionária", DescricaoProcesso = "Processo de Organização do Ponto de Vendas e Oportunidade de Sucesso 'Chegando ao Concessionário' - Processo Controle de Fluxo de Loja", DescricaoDicas = "1 -Aplicar e-Training 'Chegando ao Concessionário' com a equipe de vendas. \\r\\n\n                                2 - Garantir que todos utilizem de crachá de identificação em todos os momentos. \\r\\n\n                                3 - Garantir que os uniformes estejam limpos e em bom estado de conservação. \\r\\n\n                                4 - Garantir registro de todos os clientes, atendimento com simpatia e cordialidade. " };
            }
            else if (quesito == "QUESTAO_6A_4_REV" || quesito == "QUESTAO_6A_4_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 8, DescricaoQuesito = "Q.6A.4. A capacidade de resposta do vendedor para suas necessidades", DescricaoProcesso = "Oportunidade de Sucesso 'Sendo compreendido' - Processo de Qualificação da Venda", DescricaoDicas = "1 -Aplicar e-Training 'Sendo Compreendido' com a equipe de vendas. \\r\\n\n                                2 - Propôr leiturda da Apostila 'Sendo Compreendido' do Dealer Qualification. \\r\\n\n                                3 - Engajar os vendedores para escutarem o cliente e compreenderem suas necessidades. \\r\\n\n                                4 - Realizar teatros de vendas com foco no Levantamento de Necessidades e aplicar script com a equipe de vendas. " };
            }
            else if (quesito == "QUESTAO_6A_6_REV" || quesito == "QUESTAO_6A_6_REG")
            {
                // 6A.6 is placed at 12, after 6A.50 and 6A.51 at 10 and 11, so Ordem does not
                // follow column order.
                return new RetornaDetalhesQuesitoResult() { Ordem = 12, DescricaoQuesito = "Q6A.6. Explicação do contrato de compra ou leasing por seu vendedor", DescricaoProcesso = "Oportunidade de Sucesso 'Fechando negócio' - Processo de Controle de Fluxo de Loja", DescricaoDicas = "1 -Aplicar e-Training 'Fechando negócio' com a equipe de vendas. \\r\\n\n                                2 - A documentação do cliente deve ser preparada com antecedência. \\r\\n\n                                3 - Explicar todos os termos da proposta. \\r\\n\n                                4 - Verificar com o cliente se existe alguma dúvida sobre a proposta. " };
            }
            else if (quesito == "QUESTAO_6A_8_REV" || quesito == "QUESTAO_6A_8_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 9, DescricaoQuesito = "Q.6A.8.Apresentação do veículo durante a negociação de venda", DescricaoProcesso = "Oportunidade de Sucesso 'Primeiro encontro com o veículo' - Processo de Qualificação da Venda", DescricaoDicas = "1 -Aplicar e-Training 'Primeiro Encontro com o Veículo' com a equipe de vendas. \\r\\n\n                                2 - Propôr leitura da Apostila 'Primeiro Encontro com o Veículo' do Dealer Qualification. \\r\\n\n                                3 - Completar a trilha de formação na Academia VW. \\r\\n\n                                4 - Realizar teatros de vendas e/ou discussões técnicas sobre os produtos. " };

            }
            else if (quesito == "QUESTAO_6A_50_REV" || quesito == "QUESTAO_6A_50_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 10, DescricaoQuesito = "Q6A.50.Entendimento da oferta por escrito", DescricaoProcesso = "Oportunidade de Sucesso 'Recebendo a oferta do veículo' - Gestão de Vendas de Agregados", DescricaoDicas = "1 -Aplicar e-Training 'Recebendo a Oferta do Veículo Novo' com a equipe de vendas. \\r\\n\n                                2 - Formular uma oferta de veículo novo fácil de ser entendida. \\r\\n\n                                3 - Discutir a oferta, destacando os itens do veículo que atendem as necessidades do cliente. \\r\\n\n                                4 - Verificar com o cliente se existe alguma dúvida sobre a oferta. " };

            }
            else if (quesito == "QUESTAO_6A_51_REV" || quesito == "QUESTAO_6A_51_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 11, DescricaoQuesito = "Q6A.51.Informações sobre várias opções de financiamento/ leasing", DescricaoProcesso = "Oportunidade de Sucesso 'Entendendo as opções de F&I' - Processo de Gestão de Vendas de Agregados", DescricaoDicas = "1 -Aplicar o e-Training 'Entendendo as opções de F&I' com a equipe de vendas. \\r\\n\n                                2 - Propôr leitura das Apostilas 'Entendendo as opções de F&I' do Dealer Qualification. \\r\\n\n                                3 - Explicar todas as condições do financiamento proposto. \\r\\n\n                                4 - Apresentar e oferecer serviços agregados. " };
            }
            else if (quesito == "QUESTAO_7A_REV" || quesito == "QUESTAO_7A_REG")
            {
                // This branch and the one for 7B match the names without "_0"; columns whose names
                // differ from these strings fall through to the empty result.
                return new RetornaDetalhesQuesitoResult() { Ordem = 4, DescricaoQuesito = "Q.7A.Foi oferecido um Test drive na concessionária?", DescricaoProcesso = "Oportunidade de Sucesso 'Desejo do Best Drive' - Processo de Qualificação da Venda", DescricaoDicas = "1 -Aplicar e-Training 'Desejo do Best Drive' com a equipe de vendas. \\r\\n\n                                2 - Propôr leitura da Apostila 'Desejo do Best Drive' do Dealer Qualification. \\r\\n\n                                3 - Garantir a oferta do Best Drive para 100% dos clientes (ex.: Vale Best-Drive / Campanhas de incentivo). \\r\\n\n                                4 - Manter os veículos de Best Drive limpos, organizados, bem identificados e de fácil acesso para os clientes. " };
            }
            else if (quesito == "QUESTAO_7B_REV" || quesito == "QUESTAO_7B_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 5, DescricaoQuesito = "Q.7B.Test drive realizado", DescricaoProcesso = "Oportunidade de Sucesso 'A Experiência do Best Drive' - Processo de Qualificação da Venda", DescricaoDicas = "1 -Aplicar e-Training 'A Experiência do Best Drive' com a equipe de vendas. \\r\\n\n                                2 - Propôr leitura da Apostila 'A Experiência do Best Drive' do Dealer Qualification. \\r\\n\n                                3 - Explicar possíveis diferenças e semelhanças entre o veículo BD e o veículo do cliente. \\r\\n\n                                4 - Proporcionar roteiro de BD que apresente as condições normais de uso. " };
            }
            else if (quesito == "QUESTAO_7D_0_REV" || quesito == "QUESTAO_7D_0_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 6, DescricaoQuesito = "Q.7D.0.Satisfação em relação ao test drive", DescricaoProcesso = "Oportunidade de Sucesso 'A Experiência do Best Drive' - Processo de Qualificação da Venda", DescricaoDicas = "1 -Aplicar e-Training 'A Experiência do Best Drive' com a equipe de vendas.  \\r\\n\n                                2 - Propôr leitura da Apostila 'A Experiência do Best Drive' do Dealer Qualification.  \\r\\n\n                                3 - Conversar sobre a experiência do best drive  \\r\\n\n                                4 - Em caso negativo, tentar reverter percepção do cliente e encontrar outras opções ex.: Veículos ou Opcionais.  " };
            }
            else if (quesito == "QUESTAO_9A_0_REV" || quesito == "QUESTAO_9A_0_REG")
            {
                // 9A.0 and 9A.1 share one process text and differ only in question text and tips,
                // as do 7B and 7D.0.
                return new RetornaDetalhesQuesitoResult() { Ordem = 13, DescricaoQuesito = "9A.0.Status de entrega do seu veículo", DescricaoProcesso = "Oportunidade de Sucesso 'Espera até a entrega' - Processo de Entrega de Veículos", DescricaoDicas = "1 -Aplicar os e-Trainings 'Espera até a entrega' com a equipe de vendas.  \\r\\n\n                                2 - Propôr leitura das Apostilas 'Espera até a entrega' do Dealer Qualification.  \\r\\n\n                                3 - Contatar o cliente para informar a data prevista de entrega.  \\r\\n\n                                4 - Se ocorrer atraso, ligue para o cliente imediatamente. E-mail ou SMS podem ser utilizados como alternativa. " };
            }
            else if (quesito == "QUESTAO_9A_1_REV" || quesito == "QUESTAO_9A_1_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 14, DescricaoQuesito = "9A.1.Entrega na data originalmente prometida pela concessionária", DescricaoProcesso = "Oportunidade de Sucesso 'Espera até a entrega' - Processo de Entrega de Veículos", DescricaoDicas = "1 -Aplicar os e-Trainings 'Espera até a entrega' com a equipe de vendas. \\r\\n\n                                2 - Propôr leitura das Apostilas 'Espera até a entrega' do Dealer Qualification. \\r\\n\n                                3 - Ser transparente com relação ao tempo de espera. \\r\\n\n                                4 - Se ocorrer atraso, ligue para o cliente imediatamente. E-mail ou SMS podem ser utilizados como alternativa. " };
            }
            else if (quesito == "QUESTAO_10B_0_REV" || quesito == "QUESTAO_10B_0_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 15, DescricaoQuesito = "Q10B.0.Satisfação, de forma geral, com relação à entrega do veículo", DescricaoProcesso = "Oportunidade de Sucesso 'Experiência da entrega' - Processo de Entrega de Veículos", DescricaoDicas = "1 -Aplicar os e-Trainings 'Experiência da entrega' com a equipe de vendas. \\r\\n\n                                2 - Ofereça uma explicação completa sobre os documentos. \\r\\n\n                                3 - Receba o cliente de forma cordial e siga até o local de entrega.\\r\\n\n                                4 - Realize a apresentação do veículo de acordo com as necessidades do cliente e o proposto pela Academia. " };
            }
            else if (quesito == "QUESTAO_12C_REV" || quesito == "QUESTAO_12C_REG")
            {
                // Ordem 18 is the last position. 13B and 13A come before it at 16 and 17, the
                // reverse of their letter order.
                return new RetornaDetalhesQuesitoResult() { Ordem = 18, DescricaoQuesito = "Q12C.Preferência pela Teltara", DescricaoProcesso = "", DescricaoDicas = "" };
            }
            else if (quesito == "QUESTAO_13A_REV" || quesito == "QUESTAO_13A_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 17, DescricaoQuesito = "Q13A.Contato após a entrega", DescricaoProcesso = "Oportunidades de Sucesso 'Sendo pesquisado' e 'Sendo valorizado' - Processo de CRM e Processo de Entrega de Veículos", DescricaoDicas = "1 -Aplicar os e-Trainings 'Sendo Pesquisado' e 'Sendo Valorizado' com a equipe de vendas. \\r\\n\n                                2 - Propôr leitura das Apostilas 'Sendo Pesquisado' e 'Sendo Valorizado' do Dealer Qualification. \\r\\n\n                                3 - Garantir a realização do Contato de Fidelização pelos vendedores para todos os clientes. \\r\\n\n                                4 - Garantir a realização do Contato de Qualidade da Entrega pelo responsável pela entrega  para todos os clientes. " };
            }
            else if (quesito == "QUESTAO_13B_REV" || quesito == "QUESTAO_13B_REG")
            {
                return new RetornaDetalhesQuesitoResult() { Ordem = 16, DescricaoQuesito = "Q13B.Foi apresentado ao(a) funcionário(a) de Pós-Vendas e Serviços", DescricaoProcesso = "Oportunidade de Sucesso 'Experiência da entrega' - Processo de Entrega de Veículos", DescricaoDicas = "1 -Aplicar os e-Trainings 'Experiência da entrega' com a equipe de vendas. \\r\\n\n                                2 - Forneça a eles uma cópia do Informativo de Contatos do Concessionário \\r\\n\n                                3 - Apresente o Consultor Técnico" };
            }
            else
            {
                // Any other name gets a result with default values, null texts and the default
                // Ordem. CarregaQuesito still records it as an entry.
                return new RetornaDetalhesQuesitoResult();
            }
        }
        #endregion
    }
}
