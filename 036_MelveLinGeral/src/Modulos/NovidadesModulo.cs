/*
 * Keeps local news in step with a remote news service over HTTP. AtualizaNovidades walks the
 * states returned by GerNovNovidadesModulo. For each one it asks the service for items newer than
 * the last stored id and for that state's brands, then saves every item it received. Sincroniza
 * pushes local read and like movements back to the service. Each movement is flagged as synced
 * through GerNovMovimentoModulo only when its call succeeds. Every request builds its own
 * RestClient from the base address plus an action name.
 */
using System;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;

using RestSharp;
using Newtonsoft.Json;

namespace MelveLin.Geral.Modulos
{
    public class NovidadesModulo
    {
        /// <summary>
        /// Base address; each request appends its action name to it.
        /// </summary>
        private const string path = "http://novidades-api.example:8082/api/Novidades";

        private GerNovNovidadesModulo modNovNovidades = new GerNovNovidadesModulo();
        private GerNovMovimentoModulo modNovMovimento = new GerNovMovimentoModulo();

        /// <summary>
        /// Items are saved only after every state has been fetched, so an exception during any
        /// fetch or parse leaves nothing saved from this run.
        /// </summary>
        public void AtualizaNovidades()
        {
            List<Estado> ufsPermitidos = modNovNovidades.GetEstados();
            List<GerNovNovidadesModel> novidades = new List<GerNovNovidadesModel>();

            foreach (Estado estado in ufsPermitidos)
            {
                var response = ObterNovidades(estado.uf.ToString());

                // Stripping the brackets turns an empty JSON array "[]" into an empty string of
                // length 0, so states with no new items are skipped without deserializing.
                if (response.ResponseStatus == ResponseStatus.Completed && response.Content.Replace("[", "").Replace("]", "").Length > 0)
                {
                    var novidadesEstado = JsonConvert.DeserializeObject<List<GerNovNovidadesModel>>(response.Content);
                    novidades.AddRange(novidadesEstado);
                }
            }

            foreach (GerNovNovidadesModel novidade in novidades)
                modNovNovidades.PostGerNovNovidade(novidade);
        }

        public void Sincroniza()
        {
            // Reads are synced before likes; each pass marks a movement as synced only when the
            // HTTP call succeeded, so failed ones are retried next run.
            SincronizaLidas();
            SincronizaLikes();
        }

        private void SincronizaLidas()
        {
            List<GerNovMovimentoModel> naoSincronizados = modNovMovimento.GetNaoSincronizadosLidas();

            foreach (GerNovMovimentoModel model in naoSincronizados)
            {
                var response = DefinirNovidadeComoLida(model);

                // Only a completed call with a 2xx status marks the read as synced.
                if (response.ResponseStatus == ResponseStatus.Completed && response.IsSuccessful)
                    modNovMovimento.PutSincGerNovMovimento_lidas(model.id_novidade, model.codigo_usuario);
            }
        }

        /// <summary>
        /// Same retry rule as the read pass: a like stays unsynced unless the PUT completes with a
        /// success status.
        /// </summary>
        private void SincronizaLikes()
        {
            List<GerNovMovimentoModel> naoSincronizados = modNovMovimento.GetNaoSincronizadosLikes();

            foreach (GerNovMovimentoModel model in naoSincronizados)
            {
                var response = DefinirLikeNovidade(model);

                if (response.ResponseStatus == ResponseStatus.Completed && response.IsSuccessful)
                    modNovMovimento.PutSincGerNovMovimento_likes(model.id_novidade, model.codigo_usuario);
            }
        }

        /// <summary>
        /// Builds the search body from the last stored news id, the single state given and that
        /// state's brands, then posts it synchronously.
        /// </summary>
        private IRestResponse ObterNovidades(string uf)
        {
            #region Captura o último id atualizado no banco de dados que deve corresponder ao IDAntigoEmQualquerTabela
            var idAntigo = modNovNovidades.GetUltimaNovidadeAtualizada();
            // Any value below 1, such as 0 when nothing has been stored yet, becomes -1, which
            // matches the body's default idAntigo.
            idAntigo = idAntigo >= 1 ? idAntigo : -1;
            #endregion

            #region DADOS DA REQUISIÇÃO
            var client = new RestClient(path + "/ObterNovidades");
            client.Timeout = -1;

            var request = new RestRequest(Method.POST);

            CorpoBuscaNovidades body = new CorpoBuscaNovidades();
            body.idAntigo = idAntigo >= 1 ? idAntigo : -1;
            body.estado = new string[] { uf };

            List<Marca> marcas = modNovNovidades.GetMarcas(uf);
            // The array is sized to the brand count so that each brand fills one slot in order;
            // for example, two brands give a two-element array.
            string[] marcasURL = new string[marcas.Count()];

            #region CORREÇÃO DEVIDO A UMA FALHA DE DESIGN NA CHAMADA DA URL.

            int posicao = 0;
            foreach (Marca marca in marcas)
            {
                marcasURL[posicao] = marca.marca.ToString();
                posicao++;
            }

            body.marca = marcasURL;
            #endregion

            request.AddJsonBody(JsonConvert.SerializeObject(body));
            #endregion

            return client.Execute(request);
        }

        private IRestResponse DefinirNovidadeComoLida(GerNovMovimentoModel model)
        {
            var client = new RestClient(path + "/DefinirNovidadeComoLida");
            client.Timeout = -1;

            var request = new RestRequest(Method.POST);

            CorpoMovimento body = new CorpoMovimento();

            // CORREÇÃO DEVIDO O FORMATO DA URL SER DIFERENTE DO BANCO.
            body.id_novidade = model.id_novidade;
            body.cnpj = model.cnpj;
            body.codigo_usuario = model.codigo_usuario;
            body.nome_filial = model.nome_filial;
            // The user name is looked up from the user code through the movement module; it is not
            // read from the stored movement.
            body.nome_usuario = modNovMovimento.GetNomeUsuario(model.codigo_usuario);
            // With no stored read date, the body keeps the construction-time value, so the read is
            // sent as happening now.
            if (model.data_leitura != null)
                body.data_leitura = model.data_leitura;

            request.AddJsonBody(JsonConvert.SerializeObject(body));

            return client.Execute(request);
        }


        private IRestResponse DefinirLikeNovidade(GerNovMovimentoModel model)
        {
            // The like goes entirely in the query string of a PUT with no body; a null user code
            // turns into an empty CodUsuario value.
            string url = $"{path}/DefinirLikeNovidade?IdNovidade={model.id_novidade.ToString()}&Cnpj={model.cnpj}&CodUsuario={model.codigo_usuario.ToString()}";     
            var client = new RestClient(url);
            client.Timeout = -1;

            var request = new RestRequest(Method.PUT);

            return client.Execute(request);
        }
    }
}
