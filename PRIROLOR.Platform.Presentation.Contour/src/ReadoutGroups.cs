/*
 * Seven constant group keys, one for each stock cursor kind. Each is a static readonly Guid that
 * is parsed from its literal once, when the class is first used, and cannot be reassigned, so a
 * key compares equal to itself everywhere in the process.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// The keys of the readout groups the stock cursors fill.
    /// </summary>
    public static class ReadoutGroups
    {
        public static readonly Guid MainCursor = new Guid("ae1157de-4ad5-50d3-8db4-28f937008360");

        public static readonly Guid IndexCursor = new Guid("c11055c2-e531-5dab-a85e-41cbeda35120");

        public static readonly Guid DeltaCursor = new Guid("c84153a1-3b7b-5941-9364-40677a2f8b8a");

        public static readonly Guid ReferenceCursor = new Guid("f7f45170-8dcd-5716-885f-154a25889124");

        public static readonly Guid ResonanceCursor = new Guid("03870685-248f-55f5-834f-c0bcbee71de0");

        public static readonly Guid CrossHairCursor = new Guid("0597c8ae-87bd-5f62-84aa-3e8a31fab391");

        public static readonly Guid OrderCursor = new Guid("5ab1f784-4583-511e-8bf7-b58284fead92");
    }
}
