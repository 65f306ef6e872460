using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Cac;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.Modulos
{
    public class GerLogTriggerModulo : BaseModulo
    {

        public GerLogTriggerModel ObterGerLogTrigger(int id)
        {
            var sql = @"SELECT
							ID as Id,
                            CHAVE as Chave, 
                            TABELA as Tabela,
                            DATA_ALTERACAO as DataAlteracao,
                            TIPO as Tipo,
							REALIZADO Realizado
                        FROM GER_LOG_TRIGGER WHERE ID = :id ";

            return DbContext.Obter<GerLogTriggerModel>(sql, new { id });
        }

        /// <summary>
        /// Keeps trigger rows for the table whose first key segment, the company, is not the
        /// excluded one; an empty selection keeps all of them.
        /// </summary>
        public List<GerLogTriggerModel> ObtemGerLogTrigger(int empresaExcluida, string empresasSelecionadas, string tabela)
        {
            var sql = @"SELECT
							ID as Id,
                            CHAVE as Chave, 
                            TABELA as Tabela,
                            DATA_ALTERACAO as DataAlteracao,
                            TIPO as Tipo,
							REALIZADO Realizado
                        FROM GER_LOG_TRIGGER WHERE TABELA = :tabela";

            var GerLogTriggerEntity = DbContext.ObterLista<GerLogTriggerModel>(sql, new
            {
                tabela
            });


            var GerLogListaFiltrada = new List<GerLogTriggerModel>();

            //Pecorre todos os itens agrupados segundo condições
            foreach (var item in GerLogTriggerEntity)
            {
                if (!string.IsNullOrEmpty(item.Chave))
                {
                    //Separa o campo chave por ';'
                    string[] arrayChaves = item.Chave.Split(";");

                    //Se o arrayChaves[0] for igual a empresa excluida segue para o proximo item
                    if (arrayChaves?[0]?.ToString() == empresaExcluida.ToString()) continue;

                    //Se a string de empresas selecionadas vier vazia entrar
                    if (string.IsNullOrEmpty(empresasSelecionadas))
                    {
                        GerLogListaFiltrada.Add(item);
                    }
                    else
                    {
                        // Verifica se a quantidade de elementos da arrayChave é maior ou igual a dois para realizar uma comparação adequada, pois array
                        // menores do que isso são apenas chaves sem busca por empresa
                        if (arrayChaves.Count() >= 2)
                        {
                            //Separa as empresas selecionadas por ','
                            string[] arrayEmpresasSelecionadas = empresasSelecionadas.Split(",");

                            //Percorre cada empresa selecionada dentro da trigger logada
                            foreach (string empresa in arrayEmpresasSelecionadas)
                            {
                                if (arrayChaves[0] == empresa)
                                {
                                    GerLogListaFiltrada.Add(item);
                                    break;
                                }
                            }
                        }

                    }
                }
            }

            return GerLogListaFiltrada;
        }

        /// <summary>
        /// Also drops rows this company already finished ("S") or tried more than 3 times.
        /// </summary>
        public List<GerLogTriggerModel> ObtemAcoesGerLogTrigger(int empresa, string empresaCopia, string tabela)
        {
            List<GerLogTriggerModel> listTriggers = ObtemGerLogTrigger(empresa, empresaCopia, tabela);

            //Lista para retorno para a triger selecionada
            List<GerLogTriggerModel> listTriggersFiltradas = new List<GerLogTriggerModel>();

            foreach (var item in listTriggers)
            {
                //Pega a lista de empresas que estão na trigger
                var listaRealizados = item.Realizado?.Split(";").ToList();

                //Se a lista for vazia ou tiver menos de um item dentro ele adiciona o item da trigger
                if (listaRealizados == null || listaRealizados.Count() <= 0)
                {
                    listTriggersFiltradas.Add(item);
                }
                else
                {
                    bool temItem = false;
                    //Passa por cada empresa selecionada na trigger
                    foreach (string itemData in listaRealizados)
                    {
                        //Quebra nos pontos
                        string[] arrayData = itemData.Split(".");

                        //Se a quantidade de dados dentro do arrayData for maior que dois, se não é apenas o código da empresa
                        if (arrayData.Count() > 2)
                        {
                            //Verifica se o codigo de empresa é igual a empresa logada e se a ação já foi concluída ou passou de três tentativas
                            if (empresa.ToString() == arrayData[0]?.ToString() && (arrayData[2].ToString() == "S" || arrayData[1].ToString().ToInt() > 3))
                            {
                                temItem = true;
                            }
                        }

                    }

                    if (!temItem)
                    {
                        listTriggersFiltradas.Add(item);
                    }
                }

            }

            return listTriggersFiltradas;
        }

        /// <summary>
        /// Adds this company's entry with one attempt, or increments its count and replaces its
        /// status; entity must exist or this throws.
        /// </summary>
        public void MarcaRealizadoPecItemEstoque(int id, int empresa, string status)
        {
            string agora = "";
            // The timestamp function is spliced into the SQL because its name differs between
            // databases.
            if (DbContext.IsOracle())
            {
                agora = "SYSDATE";
            }
            else
            {
                agora = "CURRENT_TIMESTAMP";
            }

            var entity = ObterGerLogTrigger(id);

            string sql;

            //Se o campo estiver vazio
            if (string.IsNullOrEmpty(entity.Realizado))
            {
                entity.Realizado += $"{empresa}.1.{status}";
            }
            //Se não estiver vazio
            else
            {
                //Filtra a empresa dentro do campo realizado
                var check = entity.Realizado.Split(";").Where(x => x?.Split(".")?[0]?.ToString() == empresa.ToString());

                //Se a empresa não tem no campo realizado, adiciona no campo
                if (check == null || check.Count() <= 0)
                {
                    entity.Realizado += $";{empresa}.1.{status}";
                }
                else
                {
                    //Verifica quantas vezes ela ja realizou a ação
                    var vezes = check.First().Split(".")[1].ToInt() + 1;

                    //Troca os campos no string de origem pelo campo novo
                    var atual = check.First();
                    entity.Realizado = string.Join(";", entity.Realizado.Split(";").Select(x => x == atual ? $"{empresa}.{vezes}.{status}" : x));

                }
            }

            sql = @"UPDATE GER_LOG_TRIGGER SET DATA_ALTERACAO = " + agora + @",
                                                REALIZADO = :Realizado
                      WHERE ID = :Id ";

            DbContext.Execute(sql, entity);
        }

        /// <summary>
        /// Deletes entries for the table older than the given number of months from now; a limit of
        /// zero removes everything before the current moment.
        /// </summary>
        public void RemoveInformacoesMesTrigger(int limiteMes, string tabela)
        {
            var sql = @"DELETE FROM GER_LOG_TRIGGER WHERE DATA_ALTERACAO < :DataExclusao AND TABELA = :tabela ";
            DbContext.Execute(sql, new { DataExclusao = System.DateTime.Now.AddMonths(-limiteMes), tabela });
        }
    }
}
