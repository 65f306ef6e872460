/*
 * Saves a warranty together with its optional complaint and complementary complaint records,
 * returning a text message that signals success or failure. GravaDadosGarantia first runs
 * VerificaClaw, which for a warranty type whose ScaContratoManutencao is "N" may pull the stored
 * complaint records into the request with some fields cleared. It then updates the main warranty
 * record and upserts each complaint record by IdGarantia. Each step succeeds when its message
 * contains "sucesso", and the first failure stops the sequence. The optional transaction is only
 * passed along and is never committed or rolled back here.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Seguranca;
using RestSharp;
using System;
using System.Data;
using System.Linq;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaDadosGarantiaTodosService
    {
        /// <summary>
        /// Each collaborator is built with its parameterless constructor for every instance of this
        /// service and gets a transaction only through method arguments.
        /// </summary>
        readonly ScaDadosGarantiaService modDadosGarantia = new ScaDadosGarantiaService();
        readonly ScaCadTipoGarantiaService modTipoGarantia = new ScaCadTipoGarantiaService();
        readonly ScaDadosGarantiaAtualizacaoService modGarantiaAtualizacao = new ScaDadosGarantiaAtualizacaoService();

        readonly ScaDadosGarantiaReclamacaoService modReclamacao = new ScaDadosGarantiaReclamacaoService();
        readonly ScaDadosGarantiaReclamacao2Service modReclamacao2 = new ScaDadosGarantiaReclamacao2Service();

        /// <summary>
        /// Returns the first failing message, with a prefix for the complaint steps, or a fixed
        /// success text. dados is replaced by VerificaClaw's result, so its complaint sections may
        /// be filled even if the caller sent them null.
        /// </summary>
        public string GravaDadosGarantia(ScaDadosGarantiaTodosRequest dados, IDbTransaction transaction = null)
        {
            // Verifica se terá que excluir um registro do claw de Reclamação e Reclamação 2
            dados = VerificaClaw(dados);

            // The main record is always updated, never inserted, with its own IdGarantia as the
            // key. A failure here is returned without a prefix, and no complaint record is
            // touched.
            string retorno = modDadosGarantia.AlteraRegistroScaDadosGarantia(dados.dadosGarantiaCod, new ScaDadosGarantiaBaseModel { IdGarantia = dados.dadosGarantiaCod.IdGarantia }, transaction);
            // ToLower makes the check case-insensitive, so a message like "Alterado com Sucesso"
            // passes. Any message without the word, including an empty one, counts as a failure.
            if (!retorno.ToLower().Contains("sucesso"))
            {
                return retorno;
            }

            if (dados.dadosReclamacaoCod != null)
            {
                // The complaint is forced onto the same warranty id before the lookup, so a
                // different id sent by the caller is overwritten.
                dados.dadosReclamacaoCod.IdGarantia = dados.dadosGarantiaCod.IdGarantia;
                ScaDadosGarantiaReclamacaoResult verificaRegistro = modReclamacao.ObterRegistroScaDadosGarantiaReclamacao(new ScaDadosGarantiaReclamacaoIdRequest { IdGarantia = dados.dadosGarantiaCod.IdGarantia }, transaction);
                if (verificaRegistro != null)
                {
                    // Copying the stored key into the request points the update at the existing
                    // row. This makes the block an upsert: it updates when a row exists for the
                    // warranty and creates one otherwise.
                    dados.dadosReclamacaoCod.IdGarantiaReclama = verificaRegistro.IdGarantiaReclama;
                    retorno = modReclamacao.AlteraRegistroScaDadosGarantiaReclamacao(dados.dadosReclamacaoCod, new ScaDadosGarantiaReclamacaoBaseModel { IdGarantiaReclama = verificaRegistro.IdGarantiaReclama }, transaction);
                }
                else
                {
                    // The result of the create is checked, so a failed insert returns its error
                    // text.
                    retorno = modReclamacao.CriaRegistroScaDadosGarantiaReclamacao(dados.dadosReclamacaoCod, transaction);
                }
                if (!retorno.ToLower().Contains("sucesso"))
                {
                    return "Dados Garantia Reclamação: " + retorno;
                }
            }

            if (dados.dadosReclamacao2Cod != null)
            {
                dados.dadosReclamacao2Cod.IdGarantia = dados.dadosGarantiaCod.IdGarantia;
                // Unlike the first complaint, this lookup takes the warranty id directly instead
                // of an id request object.
                ScaDadosGarantiaReclamacao2Model verificaRegistro = modReclamacao2.ObterRegistroScaDadosGarantiaReclamacao2(dados.dadosGarantiaCod.IdGarantia, transaction);
                if (verificaRegistro != null)
                {
                    dados.dadosReclamacao2Cod.IdGarantiaReclama2 = verificaRegistro.IdGarantiaReclama2;
                    retorno = modReclamacao2.AlteraRegistroScaDadosGarantiaReclamacao2(dados.dadosReclamacao2Cod, new ScaDadosGarantiaReclamacao2BaseModel { IdGarantiaReclama2 = verificaRegistro.IdGarantiaReclama2 }, transaction);
                }
                else
                {
                    // As with the complaint record, a failed insert here is reported.
                    retorno = modReclamacao2.CriaRegistroScaDadosGarantiaReclamacao2(dados.dadosReclamacao2Cod, transaction);
                }
                if (!retorno.ToLower().Contains("sucesso"))
                {
                    return "Dados Garantia Reclamação Complementar(2): " + retorno;
                }
            }

            return "Dados gravados com sucesso";
        }

        /// <summary>
        /// Verificar se tem alterar / excluir registros do claw.
        /// </summary>
        /// <param name="dados"></param>
        /// <returns></returns>
        ScaDadosGarantiaTodosRequest VerificaClaw(ScaDadosGarantiaTodosRequest dados)
        {
            // The database is read only when the type is not a maintenance contract ("N") and the
            // caller left a complaint section null. A section the caller supplied is kept as is.
            // When no stored row exists, the section stays null and is skipped later.
            ScaDadosGarantiaCodModel dadosGarantiaCod = dados.dadosGarantiaCod;

            ScaDadosGarantiaReclamacaoIdRequest reclamacaoID = new ScaDadosGarantiaReclamacaoIdRequest { IdGarantia = dados.dadosGarantiaCod.IdGarantia, IdGarantiaReclama = -1 };
            ScaDadosGarantiaReclamacao2IdRequest reclamacao2ID = new ScaDadosGarantiaReclamacao2IdRequest { IdGarantia = dados.dadosGarantiaCod.IdGarantia, IdGarantiaReclama2 = -1 };

            ScaDadosGarantiaReclamacaoCodModel dadosReclamacaoCod = dados.dadosReclamacaoCod;
            ScaDadosGarantiaReclamacao2CodModel dadosReclamacao2Cod = dados.dadosReclamacao2Cod;

            // The warranty type and both stored-record lookups below are read without the caller's
            // transaction.
            ScaTipoContratoServicoGarantiaResult tipoGarantia = modTipoGarantia.VerificaTipoContratoServicoGarantia(dadosGarantiaCod.CodTipoGarantia, null);
            if (tipoGarantia.ScaContratoManutencao == "N")
            {
                // Verificar claw reclamação
                if (dadosReclamacaoCod == null)
                {
                    var dadosGarantiaReclamacao = modReclamacao.ObterRegistroScaDadosGarantiaReclamacao(reclamacaoID);
                    if (dadosGarantiaReclamacao != null)
                    {
                        // The stored complaint becomes the request's complaint with
                        // CodNaturezaGarantia and NroSerieConjunto set to null. GravaDadosGarantia
                        // then sends the existing row back with those two fields nulled.
                        dadosReclamacaoCod = dadosGarantiaReclamacao.ObterModelo();
                        dadosReclamacaoCod.CodNaturezaGarantia = null;
                        dadosReclamacaoCod.NroSerieConjunto = null;
                    }
                }

                if (dadosReclamacao2Cod == null)
                {
                    var dadosReclamacao2 = modReclamacao2.ObterRegistroScaDadosGarantiaReclamacao2(reclamacao2ID);
                    if (dadosReclamacao2 != null)
                    {
                        // The same applies to the complementary complaint, with its invoice,
                        // earlier-repair, engine, delivery-inspection and goodwill fields cleared.
                        dadosReclamacao2Cod = dadosReclamacao2.ObterModelo();
                        dadosReclamacao2Cod.DtaNf = null;
                        dadosReclamacao2Cod.Nf2 = null;
                        dadosReclamacao2Cod.DtaReparoAnt = null;
                        dadosReclamacao2Cod.KmReparoAnt = null;
                        dadosReclamacao2Cod.Motor = null;
                        dadosReclamacao2Cod.DtaInspEntrega = null;
                        dadosReclamacao2Cod.AutorizaGoodwill = null;
                    }
                }
            }

            // The caller's request object itself is changed and returned, so the caller also sees
            // the filled sections.
            dados.dadosReclamacaoCod = dadosReclamacaoCod;
            dados.dadosReclamacao2Cod = dadosReclamacao2Cod;

            return dados;
        }
    }
}
