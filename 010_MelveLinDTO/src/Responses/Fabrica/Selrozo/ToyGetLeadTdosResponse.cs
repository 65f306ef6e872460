using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Fabrica.Selrozo
{
    /// <summary>
    /// A lead as the T-DOS API returns it: the customer, the vehicles of interest, the offers and
    /// the comments, each list wrapped in its own object. IdVendedor (the seller's CPF) and
    /// DataCriacao come as text and are converted by the readers.
    /// </summary>
    public class ToyGetLeadTdosResponse
    {
        public ToyLeadTdosVeiculos Veiculos { get; set; }
        public string Id { get; set; }
        public string Telefone { get; set; }
        public string DataCriacao { get; set; }
        public ToyLeadTdosOfertas Ofertas { get; set; }
        public string MidiaAtracao { get; set; }
        public string IdVendedor { get; set; }
        public string NomeCompleto { get; set; }
        public string Email { get; set; }
        public ToyLeadTdosComentarios Comentarios { get; set; }
        public string Celular { get; set; }
        public string CpfCnpj { get; set; }
        public bool ClienteSelrozo { get; set; }
        public ToyLeadTdosEndereco Endereco { get; set; }
        public string Fornecedor { get; set; }
    }

    public class ToyLeadTdosVeiculos
    {
        public List<ToyLeadTdosVeiculo> ListaVeiculos { get; set; } = new List<ToyLeadTdosVeiculo>();
    }

    /// <summary>
    /// A vehicle of interest: model, version, Toyota katashiki code and suffix, colours ("code -
    /// name") and what the customer asked for.
    /// </summary>
    public class ToyLeadTdosVeiculo
    {
        public string Modelo { get; set; }
        public string Versao { get; set; }
        public string CodigoKatashiki { get; set; }
        public string Sufixo { get; set; }
        public int? AnoModelo { get; set; }
        public string CorExterna { get; set; }
        public string CorInterna { get; set; }
        public string MidiaAtracao { get; set; }
        public bool QueroFinanciar { get; set; }
        public bool UsadoNaTroca { get; set; }
        public bool QueroAgendarTestDrive { get; set; }
    }

    public class ToyLeadTdosOfertas
    {
        public List<ToyLeadTdosOferta> ListaOfertas { get; set; } = new List<ToyLeadTdosOferta>();
    }

    public class ToyLeadTdosOferta
    {
        public string Campanha { get; set; }
        public string DetalhesCampanha { get; set; }
    }

    public class ToyLeadTdosComentarios
    {
        public List<ToyLeadTdosComentario> ListaComentarios { get; set; } = new List<ToyLeadTdosComentario>();
    }

    public class ToyLeadTdosComentario
    {
        public string Comentario { get; set; }
    }

    public class ToyLeadTdosEndereco
    {
        public string Cidade { get; set; }
    }
}
