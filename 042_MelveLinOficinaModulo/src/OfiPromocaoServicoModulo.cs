/*
 * Manages the services attached to a promotion in OFI_PROMOCAO_SERVICO, where each row pairs a
 * promotion ID with a service ID and a promotional price. Listing joins OFI_SERVICO and
 * OFI_MAODEOBRA by company to add labour data. The batch insert uses that listing to skip services
 * already linked, then calls the single-row insert for each remaining one. Single writes return
 * message strings, while update and delete errors and an empty batch throw BeltaroException with
 * code 412.
 */
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.ExceptionManager;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public class OfiPromocaoServicoModulo : BaseModulo
    {
        private readonly FuncoesGerais funcoesGerais;

        public OfiPromocaoServicoModulo()
            : this(null)
        { }

        public OfiPromocaoServicoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        public List<PromocaoServicoResponseModel> ObterListaOfiPromocaoServico(int idPromocao, IDbTransaction transaction = null)
        {
            // Inner joins leave out any linked service that has no matching OFI_SERVICO or
            // OFI_MAODEOBRA row; Revenda plays no part in the joins.
            string strSql = $@"SELECT OP.ID Id,
					OP.EMPRESA Empresa,
					OP.REVENDA Revenda,
					OP.ID_PROMOCAO IdPromocao,
					OP.ID_SERVICO IdServico,
					OP.PRECO_PROMOCIONAL PrecoPromocional,
					OM.DES_MAODEOBRA DesMaoDeObra,
					OS.MAODEOBRA MaoDeObra,
					OS.MODELO_SERVICO ModeloServico,
					OM.DES_RESUMIDA DesResumida
					FROM OFI_PROMOCAO_SERVICO OP
					inner join OFI_SERVICO OS on
					(OS.SERVICO = OP.ID_SERVICO and OS.EMPRESA = OP.EMPRESA) 
					inner join OFI_MAODEOBRA OM on
					(OM.EMPRESA = OS.EMPRESA
					and OM.MAODEOBRA = OS.MAODEOBRA)
					WHERE ID_PROMOCAO = {idPromocao}";

            return DbContext.ObterLista<PromocaoServicoResponseModel>(strSql, new { }, transaction);
        }

        public OfiPromocaoServicoModel ObterRegistroOfiPromocaoServico(int id, IDbTransaction transaction = null)
        {
            string strSql = $@"SELECT 
					ID Id,
					EMPRESA Empresa,
					REVENDA Revenda,
					ID_PROMOCAO IdPromocao,
					ID_SERVICO IdServico,
					PRECO_PROMOCIONAL PrecoPromocional 
					FROM OFI_PROMOCAO_SERVICO 
					WHERE ID = {id}";

            return DbContext.Obter<OfiPromocaoServicoModel>(strSql, new { }, transaction);
        }

        public string CriaRegistroOfiPromocaoServico(OfiPromocaoServicoModel registro, IDbTransaction transaction = null)
        {
            // The ID is computed from the record's own Empresa and Revenda, and no transaction is
            // passed to this lookup.
            registro.Id = funcoesGerais.BuscaProximoNumero(registro.Empresa, registro.Revenda, "OFI_PROMOCAO_SERVICO", "ID");

            string strSql = $@"INSERT INTO OFI_PROMOCAO_SERVICO (
					ID,
					EMPRESA,
					REVENDA,
					ID_PROMOCAO,
					ID_SERVICO,
					PRECO_PROMOCIONAL) VALUES (:Id,
					:Empresa,
					:Revenda,
					:IdPromocao,
					:IdServico,
					:PrecoPromocional)";

            if (DbContext.Execute(strSql, registro, transaction) > 0)
            {
                return $"Registro gravado com sucesso";
            }
            else
            {
                return $"Nenhum registro foi gravado";
            }
        }

        public string AlteraRegistroOfiPromocaoServico(OfiPromocaoServicoModel registro, IDbTransaction transaction = null)
        {
            // Only the price can change, and the row is found by registro.Id alone.
            string strSql = $@"UPDATE OFI_PROMOCAO_SERVICO SET 
					PRECO_PROMOCIONAL = :PrecoPromocional 
					WHERE ID = {registro.Id}";
            try
            {
                if (DbContext.Execute(strSql, registro, transaction) > 0)
                {
                    return $"Registro atualizado com sucesso";
                }
                else
                {
                    return $"Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'OFI_PROMOCAO_SERVICO'." +
                    $"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }
        public string ExcluiRegistroOfiPromocaoServico(int Id, IDbTransaction transaction = null)
        {
            string strSql = $@"DELETE FROM OFI_PROMOCAO_SERVICO WHERE ID = :Id";
            try
            {
                if (DbContext.Execute(strSql, new OfiPromocaoServicoModel { Id = Id }, transaction) > 0)
                {
                    return $"registro excluído com sucesso";
                }
                else
                {
                    return $"Nenhum registro foi excluído.";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Erro ao excluir registro na tabela 'OFI_PROMOCAO_SERVICO'." + e.ToString(), null, 412);
            }
        }

        public string CriaRegistroOfiPromocaoServicoLote(IEnumerable<OfiPromocaoServicoModel> ListaServico, IDbTransaction transaction = null)
        {
            if (ListaServico.Any())
            {
                // The whole batch is checked against the promotion of its first item, and this
                // lookup is made without the transaction.
                List<int> listaServicosAdicionados = ObterListaOfiPromocaoServico(ListaServico.First().IdPromocao).Select(p => p.IdServico).ToList();

                // Where is lazy, so the foreach and the later Any both re-run this filter against
                // the same unchanged list; for example, existing {10, 20} and batch {10, 30}
                // inserts only 30 and reports success, while batch {10} inserts nothing and
                // throws.
                ListaServico = ListaServico.Where(p => !listaServicosAdicionados.Contains(p.IdServico));

                foreach (var servico in ListaServico)
                {
                    // Each insert's message is discarded.
                    CriaRegistroOfiPromocaoServico(servico, transaction);
                }

                if (ListaServico.Any())
                    return "registro gravado com sucesso";
                else
                    throw new BeltaroException("Nenhum registro adicionado.", null, 412);
            }
            else
                throw new BeltaroException("Nenhum registro adicionado.", null, 412);
        }

    }
}
