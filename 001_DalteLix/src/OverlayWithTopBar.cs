/*
 * Obsolete empty abstract mediator overlay that adds no members.
 */
using System;

[Obsolete]
public abstract class OverlayWithTopBar : OverlayMediator {
}
