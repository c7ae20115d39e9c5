/*
 * Defines a closed smart enumeration of card programmes built on Ardalis.SmartEnum. Each member is
 * a private nested sealed subclass that supplies its name, numeric value, ToString text and
 * acceptance code. Because the constructor is private, only those nested types can derive.
 * FromAcceptance maps a code back to a member, but several members share one code, so that mapping
 * cannot tell them apart.
 */
using System.Resources;
using Ardalis.SmartEnum;

namespace BrilaLia.Base.Enumerations;

public abstract class MandantType : SmartEnum<MandantType>
{
    /// <summary>
    /// Declaration order differs from the values: PrinoLin is listed first but carries 4. Values 0
    /// to 5 must stay unique for FromValue.
    /// </summary>
    public static readonly MandantType PrinoLin = new PrinoLinType();
    public static readonly MandantType FenroLin = new FenroLinType();
    public static readonly MandantType FenroLinMaxi = new FenroLinMaxiType();
    public static readonly MandantType FenroLinMini = new FenroLinMiniType();
    public static readonly MandantType FenroLinFlexi = new FenroLinFlexiType();
    public static readonly MandantType GardeVex = new GardeVexType();

    /// <summary>
    /// This code is not unique: FenroLin, FenroLinMaxi and FenroLinMini all return 23701002, so it
    /// cannot identify a member on its own.
    /// </summary>
    public abstract string Acceptance { get; }

    /// <summary>
    /// The name and value go to SmartEnum, and that is what its FromName and FromValue lookups
    /// match against.
    /// </summary>
    private MandantType(string name, int value) : base(name, value)
    {
    }

    /// <summary>
    /// The programme a card's acceptance code stands for; 23701002 is the plain KüstenCard. Null
    /// for a code of no programme.
    /// </summary>
    public static MandantType? FromAcceptance(string acceptance) => acceptance switch
    {
        "23701002" => FenroLin,
        "23701003" => FenroLinFlexi,
        "21379010" => PrinoLin,
        "43636301" => GardeVex,
        _ => null
    };

    private sealed class FenroLinType : MandantType
    {
        public FenroLinType() : base("KüstenCard", 0)
        {
        }

        public override string ToString() => "KüstenCard";

        public override string Acceptance => "23701002";
    }

    /// <summary>
    /// This shares code 23701002 with FenroLin, so FromAcceptance("23701002") returns FenroLin and
    /// never this member; the same holds for FenroLinMini.
    /// </summary>
    private sealed class FenroLinMaxiType : MandantType
    {
        public FenroLinMaxiType() : base("KüstenCard maxi", 1)
        {
        }

        public override string ToString() => "KüstenCard maxi";

        public override string Acceptance => "23701002";
    }

    private sealed class FenroLinMiniType : MandantType
    {
        public FenroLinMiniType() : base("KüstenCard mini", 2)
        {
        }

        public override string ToString() => "KüstenCard mini";

        public override string Acceptance => "23701002";
    }

    private sealed class FenroLinFlexiType : MandantType
    {
        public FenroLinFlexiType() : base("KüstenCard flexi", 3)
        {
        }

        public override string ToString() => "KüstenCard flexi";

        public override string Acceptance => "23701003";
    }

    /// <summary>
    /// Value 4 although declared first; the order of the static fields decides only the order in
    /// which they are initialized.
    /// </summary>
    private sealed class PrinoLinType : MandantType
    {
        public PrinoLinType() : base("Heide-Golf-Card", 4)
        {
        }

        public override string ToString() => "Heide-Golf-Card";

        public override string Acceptance => "21379010";
    }

    private sealed class GardeVexType : MandantType
    {
        public GardeVexType() : base("GardeVex Card", 5)
        {
        }

        public override string ToString() => "GardeVex Card";
        /// <summary>
        /// No other member uses 43636301, so FromAcceptance maps this code back to GardeVex.
        /// </summary>
        public override string Acceptance => "43636301";
    }
}
