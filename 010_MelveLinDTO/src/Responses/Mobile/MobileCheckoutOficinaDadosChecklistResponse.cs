/*
 * Builds the checkout checklist payload. A cover object combines the checkout, client and vehicle
 * sections. The checkout section inherits MobCheckoutModel, copies its identifying fields from one
 * through its only constructor, and adds a signature string and per-category item answers. Client
 * and vehicle are flat records of strings and numbers.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Mobile;

namespace MelveLin.DTO.Responses.Mobile;

public class MobileCheckoutOficinaCapaDadosChecklistResponse
{
    /// <summary>
    /// The three sections start null; the producer has to assign each one before it serializes.
    /// </summary>
    public MobileCheckoutOficinaDadosChecklistResponse Checkout { get; set; }
    public MobileCheckoutOficinaClienteResponse Cliente { get; set; }
    public MobileCheckoutOficinaVeiculoResponse Veiculo { get; set; }
}

public class MobileCheckoutOficinaDadosChecklistResponse : MobCheckoutModel
{
    /// <summary>
    /// Starts empty, so a checkout with no answered categories serializes [].
    /// </summary>
    public List<MobileCheckoutOficinaCategoriaChecklistResponse> Categorias { get; set; } = new List<MobileCheckoutOficinaCategoriaChecklistResponse>();

    /// <summary>
    /// This is the only constructor, so every instance starts from an existing MobCheckoutModel. It
    /// copies six members, and a null model throws NullReferenceException.
    /// </summary>
    public MobileCheckoutOficinaDadosChecklistResponse(MobCheckoutModel model)
    {
        Empresa = model.Empresa;
        Revenda = model.Revenda;
        NroCheckout = model.NroCheckout;
        NroCheckin = model.NroCheckin;
        NroOs = model.NroOs;
        DtaCheckout = model.DtaCheckout;
    }

    public string Assinatura { get; set; }
}

public class MobileCheckoutOficinaClienteResponse
{
    public int Cliente { get; set; }
    public string CpfCnpj { get; set; }
    public string Nome { get; set; }
    public string DataNascimento { get; set; }
    public string Cep { get; set; }
    public string TipoVia { get; set; }
    public string Endereco { get; set; }
    public string Bairro { get; set; }
    public string Cidade { get; set; }
    public string Uf { get; set; }
    public string DddTelefone { get; set; }
    public string Telefone { get; set; }
    public string DddCelular { get; set; }
    public string Celular { get; set; }
    public string Email { get; set; }
}

public class MobileCheckoutOficinaVeiculoResponse
{
    public string Chassi { get; set; }
    public string Placa { get; set; }
    /// <summary>
    /// Mileage is a long here, while BuscarVeiculosVeiculoResponse uses an int.
    /// </summary>
    public long Quilometragem { get; set; }
    public string Modelo { get; set; }
    public string DescricaoModelo { get; set; }
    public string Cor { get; set; }
    public string TipoCombustivel { get; set; }
    public int AnoFabricacao { get; set; }
    public int AnoModelo { get; set; }
}

public class MobileCheckoutOficinaCategoriaChecklistResponse
{
    public int Categoria { get; set; }
    public List<MobileCheckoutOficinaItemChecklistResponse> Itens { get; set; } = new List<MobileCheckoutOficinaItemChecklistResponse>();
}

public class MobileCheckoutOficinaItemChecklistResponse
{
    public int Item { get; set; }
    /// <summary>
    /// Nullable char: null means the item carries no answer, and any other character is passed
    /// through as it is.
    /// </summary>
    public char? ItemOK { get; set; }
}
