/// <summary>
/// Ground layers, each pure type followed by its blend into the next.
/// </summary>
public enum GroundType
{
	Dirt,
	DirtSandstone,
	Sandstone,
	SandstoneStone,
	Stone,
	StoneMagma,
	Magma
}
