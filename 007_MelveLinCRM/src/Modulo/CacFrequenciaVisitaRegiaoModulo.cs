/*
 * Maintains per-region visit frequencies in CAC_FREQUENCIA_VISITA_REGIAO, keyed by region, fleet
 * size and purchase propensity. InicializaRegistrosFrequencia turns one region's rows into a grid
 * with one FrequenciaVisitaModel per fleet size and four propensity columns, filled by
 * GetOrCreateFrequenciaVisita and UpdateFrequenciaVisita. AlteraFrequenciaRegiao and
 * DuplicaFrequencia go the opposite way: for each grid line and each propensity 0 to 3 they update
 * the matching row or insert a new one. DuplicaFrequencia repeats this for every region in a
 * comma-separated list, so one grid can be copied to several regions. Each write runs as its own
 * statement, with no transaction passed.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Este é o módulo do Cadastro de Frequência de Visita por Região.
    /// </summary>
    public class CacFrequenciaVisitaRegiaoModulo : BaseModulo
    {
        /// <summary>
        /// Construtor padrão
        /// </summary>
        public CacFrequenciaVisitaRegiaoModulo() : this(null)
        {
        }

        /// <summary>
        /// Construtor que aceita um IMelveLinDbContext como parâmetro.
        /// </summary>
        /// <param name="dbContext">Contexto do banco de dados.</param>
        public CacFrequenciaVisitaRegiaoModulo(IMelveLinDbContext? dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Este método é responsável por consultar a tabela CAC_FREQUENCIA_VISITA_REGIAO pela região.
        /// </summary>
        /// <param name="regiao">Regiao a ser buscada.</param>
        /// <param name="transaction">Informa uma transação aberta no sql server.</param>
        /// <returns>Retorna os objetos da CAC_FREQUENCIA_VISITA_REGIAO.</returns>
        public List<CacFrequenciaVisitaRegiaoModel> ObterRegistrosPelaRegiao(int regiao, IDbTransaction? transaction = null)
        {
            // The region filter is a named parameter bound from the anonymous object's regiao
            // property.
            var sql = $@"SELECT 
						REGIAO Regiao,
						TAMANHO_FROTA TamanhoFrota,
						PROPENSAO_COMPRA PropensaoCompra,
						FREQUENCIA Frequencia
					FROM CAC_FREQUENCIA_VISITA_REGIAO 
					WHERE 
						REGIAO = :regiao";
            return DbContext.ObterLista<CacFrequenciaVisitaRegiaoModel>(sql, param: new { regiao }, transaction: transaction);
        }

        /// <summary>
        /// Returns rows for all regions with no filter; the empty anonymous object supplies no
        /// parameters.
        /// </summary>
        public List<CacFrequenciaVisitaRegiaoModel> ObterListaCacFrequenciaVisitaRegiao(IDbTransaction? transaction = null)
        {
            var sql = $@"SELECT 
						REGIAO Regiao,
						TAMANHO_FROTA TamanhoFrota,
						PROPENSAO_COMPRA PropensaoCompra,
						FREQUENCIA Frequencia
					FROM CAC_FREQUENCIA_VISITA_REGIAO";
            return DbContext.ObterLista<CacFrequenciaVisitaRegiaoModel>(sql, param: new { }, transaction: transaction);
        }

        /// <summary>
        /// Este método é responsável por criar registros na tabela CAC_FREQUENCIA_VISITA_REGIAO.
        /// </summary>
        /// <param name="registro">Informa os campos que serão incluídos na CAC_FREQUENCIA_VISITA_REGIAO</param>
        /// <param name="transaction">Informa uma transação aberta no sql server.</param>
        /// <returns>Retorna a mensagem com o resultado da gravação.</returns>
        public string CriaRegistroCacFrequenciaVisitaRegiao(CacFrequenciaVisitaRegiaoModel registro, IDbTransaction? transaction = null)
        {
            // Inserts one row with values bound by name from the model's properties; no check for
            // an existing key is made here, so callers look up existing rows first.
            var sql = $@"INSERT INTO CAC_FREQUENCIA_VISITA_REGIAO (
					REGIAO,
					TAMANHO_FROTA,
					PROPENSAO_COMPRA,
					FREQUENCIA)
					VALUES (
					:Regiao,
					:TamanhoFrota,
					:PropensaoCompra,
					:Frequencia)";
            // Unlike the update method, a failing insert lets the original exception propagate
            // without wrapping.
            int qtdeRegistros = DbContext.Execute(sql, registro, transaction: transaction);
            return qtdeRegistros > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }
        /// <summary>
        /// Este método é responsável por alterar registros na tabela CAC_FREQUENCIA_VISITA_REGIAO.
        /// </summary>
        /// <param name="registro">Informa os campos que serão alterados na CAC_FREQUENCIA_VISITA_REGIAO</param>
        /// <param name="transaction">Informa uma transação aberta no sql server.</param>
        /// <returns>Retorna a mensagem com o resultado da alteração.</returns>
        public string AlteraRegistroCacFrequenciaVisitaRegiao(CacFrequenciaVisitaRegiaoModel registro, CacFrequenciaVisitaRegiaoBaseModel identificadorRegistro, IDbTransaction? transaction = null)
        {
            // Every key column may change: the SET side takes the new values and the WHERE side
            // matches the Original values, so the identifier must hold the key as currently
            // stored.
            var sql = $@"UPDATE CAC_FREQUENCIA_VISITA_REGIAO SET 
						REGIAO = :Regiao,
						TAMANHO_FROTA = :TamanhoFrota,
						PROPENSAO_COMPRA = :PropensaoCompra,
						FREQUENCIA = :Frequencia
					WHERE
						REGIAO = :OriginalRegiao
					AND TAMANHO_FROTA = :OriginalTamanhoFrota
					AND PROPENSAO_COMPRA = :OriginalPropensaoCompra";

            try
            {
                // Any database error is wrapped in a BeltaroException that carries the original
                // exception text.
                int qtdeRegistros = DbContext.Execute(sql, new CacFrequenciaVisitaRegiaoUpdateModel(registro, identificadorRegistro), transaction: transaction);
                // Zero affected rows, for example when the original key is no longer present,
                // returns a message rather than failing.
                return qtdeRegistros > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                BeltaroException beltaroEx = new($"Erro ao atualizar registro na tabela 'CAC_FREQUENCIA_VISITA_REGIAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex}");
                throw beltaroEx;
            }
        }

        /// <summary>
        /// Este método é responsável por obter as frequências de visita da região, por tamanho de frota.
        /// </summary>
        /// <param name="regiao">Regiao a ser buscada.</param>
        /// <returns>Retorna as frequências por tamanho de frota e propensão de compra.</returns>
        public List<FrequenciaVisitaModel> InicializaRegistrosFrequencia(int regiao)
        {
            var frequenciaVisitaList = new List<FrequenciaVisitaModel>();
            var tamanhoFrotaList = new OfiTamanhoFrotaModulo().GetTamanhoFrota();
            // Only this region's rows are loaded; fleet sizes with no rows still get a line whose
            // columns stay 0.
            var frequenciaVisitaRegiaoList = ObterRegistrosPelaRegiao(regiao);
            foreach (var item in tamanhoFrotaList)
            {
                var frequenciaVisita = GetOrCreateFrequenciaVisita(frequenciaVisitaList, item);
                // Each propensity index 0 to 3 fills one column of the line.
                for (int propensaoCompra = 0; propensaoCompra <= 3; propensaoCompra++)
                {
                    UpdateFrequenciaVisita(frequenciaVisita, frequenciaVisitaRegiaoList, item.TamanhoFrota, propensaoCompra);
                }
            }
            // Empty only when no fleet sizes were returned, because every fleet size adds or
            // reuses a line.
            if (!frequenciaVisitaList.Any())
            {
                throw new BeltaroException($"Nenhum Registro Encontrado");
            }
            return frequenciaVisitaList;
        }
        /// <summary>
        /// Finds the line for the given fleet size in the shared list or appends a new one with all
        /// four columns at 0, so repeated fleet sizes share one line; the object returned is the
        /// one held in the list, so later column updates show there.
        /// </summary>
        public FrequenciaVisitaModel GetOrCreateFrequenciaVisita(List<FrequenciaVisitaModel> frequenciaVisitaList, OfiTamanhoFrotaModel tamanhoFrota)
        {
            var frequenciaVisita = frequenciaVisitaList.Find(f => f.TamanhoFrota == tamanhoFrota.TamanhoFrota);
            if (frequenciaVisita == null)
            {
                frequenciaVisita = new FrequenciaVisitaModel
                {
                    TamanhoFrota = tamanhoFrota.TamanhoFrota,
                    Descricao = tamanhoFrota.Descricao,
                    Minimo = (long)tamanhoFrota.Minimo.GetValueOrDefault(),
                    Frio = 0,
                    Morno = 0,
                    Quente = 0,
                    SuperQuente = 0
                };
                frequenciaVisitaList.Add(frequenciaVisita);
            }
            return frequenciaVisita;
        }

        public void UpdateFrequenciaVisita(FrequenciaVisitaModel frequenciaVisita, List<CacFrequenciaVisitaRegiaoModel> frequenciaVisitaRegiaoList, string tamanhoFrota, int propensaoCompra)
        {
            // Find returns the first row with this fleet size and propensity; with no match the
            // value falls back to 0.
            var frequenciaVisitaRegiao = frequenciaVisitaRegiaoList.Find(f => f.TamanhoFrota == tamanhoFrota && f.PropensaoCompra == propensaoCompra);
            var frequenciaValue = frequenciaVisitaRegiao?.Frequencia ?? 0;

            // Indices outside 0 to 3 match no case and leave the line unchanged.
            switch (propensaoCompra)
            {
                case 0:
                    frequenciaVisita.Frio = frequenciaValue;
                    break;
                case 1:
                    frequenciaVisita.Morno = frequenciaValue;
                    break;
                case 2:
                    frequenciaVisita.Quente = frequenciaValue;
                    break;
                case 3:
                    frequenciaVisita.SuperQuente = frequenciaValue;
                    break;
            }
        }

        /// <summary>
        /// Upserts one region: its rows are loaded once, then each line and propensity either
        /// updates the loaded row or inserts a new one, so a line whose Quente is 5 sets propensity
        /// 2 to 5 whether or not that row existed.
        /// </summary>
        public void AlteraFrequenciaRegiao(List<FrequenciaVisitaModel> dadosAlterar, int regiao)
        {
            var frequenciaVisitaRegiaoList = ObterRegistrosPelaRegiao(regiao);
            foreach (var item in dadosAlterar)
            {
                for (int i = 0; i <= 3; i++)
                {
                    // The lookup checks no region because the list already holds only this
                    // region's rows.
                    var frequenciaVisitaRegiao = frequenciaVisitaRegiaoList.Find(f => f.TamanhoFrota == item.TamanhoFrota && f.PropensaoCompra == i);
                    if (frequenciaVisitaRegiao == null)
                    {
                        // A missing cell becomes a new row whose key is the region, the line's
                        // fleet size and the propensity index.
                        frequenciaVisitaRegiao = new CacFrequenciaVisitaRegiaoModel()
                        {
                            Regiao = regiao,
                            TamanhoFrota = item.TamanhoFrota,
                            PropensaoCompra = i,
                            Frequencia = GetFrequenciaPorColuna(item, i)
                        };
                        CriaRegistroCacFrequenciaVisitaRegiao(frequenciaVisitaRegiao);
                    }
                    else
                    {
                        // The loaded row is modified in place and its unchanged key serves as the
                        // identifier, so the UPDATE matches and rewrites the same row.
                        frequenciaVisitaRegiao.Frequencia = GetFrequenciaPorColuna(item, i);
                        AlteraRegistroCacFrequenciaVisitaRegiao(frequenciaVisitaRegiao, identificadorRegistro: new CacFrequenciaVisitaRegiaoBaseModel()
                        {
                            Regiao = frequenciaVisitaRegiao.Regiao,
                            TamanhoFrota = frequenciaVisitaRegiao.TamanhoFrota,
                            PropensaoCompra = frequenciaVisitaRegiao.PropensaoCompra
                        });
                    }
                }
            }
        }
        /// <summary>
        /// Same mapping as the grid columns: 0 Frio, 1 Morno, 2 Quente, 3 SuperQuente; any other
        /// index gives 0.
        /// </summary>
        private long GetFrequenciaPorColuna(FrequenciaVisitaModel item, long coluna)
        {
            switch (coluna)
            {
                case 0: return item.Frio;
                case 1: return item.Morno;
                case 2: return item.Quente;
                case 3: return item.SuperQuente;
                default: return 0;
            }
        }
        /// <summary>
        /// Copies the grid to each listed region with the same update-or-insert rule, returning the
        /// same message however many regions were processed.
        /// </summary>
        public string DuplicaFrequencia(string selecionados, List<FrequenciaVisitaModel> dadosAlterar)
        {
            // Entries are trimmed and blanks dropped, so " 3, ,abc,7" becomes "3", "abc" and "7".
            var regioesSelecionadas = selecionados.Split(',')
                .Select(s => s.Trim())
                .Where(s => !string.IsNullOrEmpty(s))
                .ToList();
            foreach (var regiaoStr in regioesSelecionadas)
            {
                // Entries that are not integers, such as "abc" above, are skipped without error; 3
                // and 7 are processed.
                if (int.TryParse(regiaoStr, out int regiao))
                {
                    // Rows are reloaded per region so each region's lookups see only its own rows.
                    var registrosExistentes = ObterRegistrosPelaRegiao(regiao);
                    ProcessarDadosAlterar(dadosAlterar, regiao, registrosExistentes);
                }
            }
            return "Duplicação Realizada com sucesso.";
        }
        private void ProcessarDadosAlterar(List<FrequenciaVisitaModel> dadosAlterar, int regiao, List<CacFrequenciaVisitaRegiaoModel> registrosExistentes)
        {
            foreach (var item in dadosAlterar)
            {
                for (int propensaoCompra = 0; propensaoCompra <= 3; propensaoCompra++)
                {
                    AtualizarOuCriarRegistro(item, regiao, propensaoCompra, registrosExistentes);
                }
            }
        }
        private void AtualizarOuCriarRegistro(FrequenciaVisitaModel item, int regiao, int propensaoCompra, List<CacFrequenciaVisitaRegiaoModel> registrosExistentes)
        {
            // This lookup also requires the region to match, although the list was loaded for that
            // region alone.
            var registroExistente = registrosExistentes.Find(f =>
                f.Regiao == regiao &&
                f.TamanhoFrota == item.TamanhoFrota &&
                f.PropensaoCompra == propensaoCompra);
            // No match inserts a new row; a match updates the existing one in place.
            if (registroExistente == null)
            {
                CriarNovoRegistro(item, regiao, propensaoCompra);
            }
            else
            {
                EditarRegistroExistente(item, registroExistente);
            }
        }
        /// <summary>
        /// propensaoCompra arrives as long here and serves both as part of the key and as the
        /// column index.
        /// </summary>
        private void CriarNovoRegistro(FrequenciaVisitaModel item, int regiao, long propensaoCompra)
        {
            var novoRegistro = new CacFrequenciaVisitaRegiaoModel
            {
                Regiao = regiao,
                TamanhoFrota = item.TamanhoFrota,
                PropensaoCompra = propensaoCompra,
                Frequencia = GetFrequenciaPorColuna(item, propensaoCompra)
            };
            CriaRegistroCacFrequenciaVisitaRegiao(novoRegistro);
        }
        private void EditarRegistroExistente(FrequenciaVisitaModel item, CacFrequenciaVisitaRegiaoModel registroExistente)
        {
            // The row keeps its key, so the identifier built from it makes the UPDATE change only
            // the frequency of that same row.
            registroExistente.Frequencia = GetFrequenciaPorColuna(item, registroExistente.PropensaoCompra);
            AlteraRegistroCacFrequenciaVisitaRegiao(registroExistente, identificadorRegistro: new CacFrequenciaVisitaRegiaoBaseModel
            {
                Regiao = registroExistente.Regiao,
                TamanhoFrota = registroExistente.TamanhoFrota,
                PropensaoCompra = registroExistente.PropensaoCompra
            });
        }

    }
}
